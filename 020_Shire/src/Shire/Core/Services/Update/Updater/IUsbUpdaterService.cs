namespace Shire.Core.Services.Update.Updater
{
    /// <summary>
    /// Updates the console's firmware over USB.
    /// </summary>
    public interface IUsbUpdaterService : IUpdater
    {
    }
}
