namespace Wolf.Core.Services
{
    /// <summary>
    /// Shows the no-connection screen when the internet is lost.
    /// </summary>
    public interface ILostWifiService
    {
    }
}
