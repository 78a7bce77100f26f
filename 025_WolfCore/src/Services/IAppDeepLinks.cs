namespace Wolf.Core.Services
{
    /// <summary>
    /// The app's deep-link routes (AppDeepLinks): made once, they register their handlers on the app linking service.
    /// </summary>
    public interface IAppDeepLinks
    {
    }
}
