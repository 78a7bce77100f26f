/*
 * Console connection states; Disconnected equals NotConnected, which is 0 and therefore the
 * default.
 */
namespace Wolf.Core.Services
{
    public enum ConsoleConnectionState
    {
        NotConnected,
        Connected,
        Connecting,
        Disconnecting,
        Disconnected = NotConnected
    }
}
