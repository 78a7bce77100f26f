/*
 * Wraps an error response. It requires two payload bytes, the command and the error kind, and
 * passes the declared length on so ErrorData reads only that many bytes.
 */
using Pelrenia.FitPro2.Core.Responses.DataObjects;

namespace Pelrenia.FitPro2.Core.Responses;

internal class ErrorResponse(Device device, byte payloadLength, byte[] payload) : ResponseBase<ErrorData>(
    device,
    Responses.Response.Error,
    payloadLength,
    payload)
{
    protected override int MinPayloadLength => 2;

    protected override ErrorData ParsePayload(byte[] bytes) =>
        ErrorData.FromPayload(bytes, payloadLength);

    public override string ToString() => $"{Device}:{Response} - {Payload}";
}
