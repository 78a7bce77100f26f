namespace Wolf.Core.Services
{
    /// <summary>
    /// Keeps the push-notification user id in step with the signed-in user.
    /// </summary>
    public interface IOneSignalService
    {
    }
}
