namespace Shire.Core.Services
{
    /// <summary>
    /// Watches the device clock for jumps (a time or time-zone change); registered once at start.
    /// </summary>
    public interface IDateTimeChangeCheckService
    {
    }
}
