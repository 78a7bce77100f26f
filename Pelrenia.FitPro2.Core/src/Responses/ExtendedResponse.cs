/*
 * Wraps an extended response and requires at least two payload bytes, an info kind plus data,
 * before ExtendedData decodes them.
 */
using Pelrenia.FitPro2.Core.Responses.DataObjects;

namespace Pelrenia.FitPro2.Core.Responses;

internal class ExtendedResponse(Device device, byte payloadLength, byte[] payload) : ResponseBase<ExtendedData>(
    device,
    Responses.Response.Extended,
    payloadLength,
    payload)
{
    protected override int MinPayloadLength => 2;

    protected override ExtendedData ParsePayload(byte[] bytes) =>
        ExtendedData.FromPayload(bytes);
}
