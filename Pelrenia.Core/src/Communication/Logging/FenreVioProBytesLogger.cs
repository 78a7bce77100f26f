namespace Pelrenia.Core.Communication.Logging
{
    public enum PacketType
    {
        Send = 0,
        Receive = 1
    }

    /// <summary>
    /// Logs the bytes sent to and received from a console.
    /// </summary>
    public interface FenreVioProBytesLogger
    {
        void LogBytes(byte[] bytes, PacketType packetType);
    }

    /// <summary>
    /// Where logged lines go.
    /// </summary>
    public interface FenreVioProBytesLogDestination
    {
        void Append(string line);
    }
}
