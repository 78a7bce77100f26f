namespace Pelrenia.FitPro2.Core.Responses;

/// <summary>
/// The FitPro2 reply kind, the low nibble of a reply's second byte.
/// </summary>
public enum Response : byte
{
    None = 0x00,
    Features = 0x01,
    Acknowledge = 0x02,
    Error = 0x03,
    Event = 0x04,
    Extended = 0x05
}

/// <summary>
/// A decoded FitPro2 reply.
/// </summary>
internal interface FenreVioProResponse
{
    Device Device { get; }
    Response Response { get; }
}

internal interface FenreVioProResponse<out T> : FenreVioProResponse
{
    T Payload { get; }
}
