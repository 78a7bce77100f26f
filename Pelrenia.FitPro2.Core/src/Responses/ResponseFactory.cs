/*
 * Turns a raw frame into a typed response. Byte 0 is a size that is not used here. Byte 1 packs
 * the device (high four bits) and the response kind (low four bits), byte 2 is the payload length,
 * and the payload follows. The kind picks the subclass, whose constructor validates and parses the
 * payload; unknown kinds throw.
 */
using Pelrenia.FitPro2.Core.Utils;

namespace Pelrenia.FitPro2.Core.Responses;

internal static class ResponseFactory
{
    private const int ResponseOverhead = 3;

    public static FenreVioProResponse Create(byte[] bytes)
    {
        if (bytes == null || bytes.Length < ResponseOverhead)
        {
            throw new ArgumentException("Unable to create FenreVioProResponse from bytes", nameof(bytes));
        }

        _ = bytes[0]; // size

        var (device, response) = bytes[1]
            .ToDeviceResponse();

        var payloadLength = bytes[2];

        // A six-byte frame with length byte 2 gives bytes 3 and 4. A shorter frame yields fewer
        // bytes, which the subclass checks then catch.
        var payload = bytes
            .Skip(ResponseOverhead)
            .Take(payloadLength)
            .ToArray();

        return response switch
        {
            Response.Features => new FeaturesResponse(device, payloadLength, payload),
            Response.Acknowledge => new AcknowledgeResponse(device, payloadLength, payload),
            Response.Error => new ErrorResponse(device, payloadLength, payload),
            Response.Event => new EventResponse(device, payloadLength, payload),
            Response.Extended => new ExtendedResponse(device, payloadLength, payload),
            _ => throw new IndexOutOfRangeException(
                $"Could not create response with Response ID of {response} {BitConverter.ToString(bytes!)}")
        };
    }
}
