namespace Pelrenia.FitPro2.Core.Commands
{
    /// <summary>
    /// The FitPro2 request, the low nibble of a request's second byte.
    /// </summary>
    public enum Command : byte
    {
        None = 0x00,
        GetFeatures = 0x01,
        Subscribe = 0x02,
        Unsubscribe = 0x03,
        Write = 0x04,
        Read = 0x05,
        GetProductInfo = 0x06
    }
}
