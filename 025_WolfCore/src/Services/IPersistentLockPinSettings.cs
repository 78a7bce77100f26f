/*
 * Declares a stored lock PIN held as a string.
 */
namespace Wolf.Core.Services
{
    public interface IPersistentLockPinSettings
    {
        string LockPinNumber { get; set; }
    }
}
