/*
 * Wraps an event response and requires six payload bytes, two for the feature id and four for its
 * float value, before EventData decodes them.
 */
using Pelrenia.FitPro2.Core.Responses.DataObjects;

namespace Pelrenia.FitPro2.Core.Responses;

internal class EventResponse(Device device, byte payloadLength, byte[] payload) : ResponseBase<EventData>(
    device,
    Responses.Response.Event,
    payloadLength,
    payload)
{
    protected override int MinPayloadLength => 6;

    protected override EventData ParsePayload(byte[] bytes) =>
        EventData.FromBytes(bytes);
}
