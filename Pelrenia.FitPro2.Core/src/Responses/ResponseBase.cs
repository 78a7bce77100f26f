/*
 * Base for parsed responses. The constructor stores the device, the response kind and the declared
 * length, then runs VerifyPayload and ParsePayload on the raw payload, so a response object exists
 * only if both succeed. Subclasses set MinPayloadLength and may extend VerifyPayload.
 */
using Pelrenia.FitPro2.Core.Utils;

namespace Pelrenia.FitPro2.Core.Responses;

internal abstract class ResponseBase<T> : FenreVioProResponse<T>
{
    protected readonly byte payloadLength;

    protected abstract int MinPayloadLength { get; }
    protected abstract T ParsePayload(byte[] bytes);

    public Device Device { get; }
    public Response Response { get; }
    public T Payload { get; }

    internal ResponseBase(Device device,
        Response response,
        byte payloadLength,
        byte[] payload)
    {
        Device = device;
        Response = response;
        // Assigned before the virtual calls below, which run during construction, so overrides
        // that read the field see the declared length.
        this.payloadLength = payloadLength;

        VerifyPayload(payload);
        Payload = ParsePayload(payload);
    }

    protected virtual void VerifyPayload(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentException($"Unable to parse payload of {GetType()} since it is null");
        }
        if (bytes.Length < MinPayloadLength)
        {
            throw new ArgumentException(
                $"Unable to parse payload of {GetType()} since its length is less than {MinPayloadLength}");
        }
    }

    public override string ToString() =>
        $"{Device}:{Response} - {Payload}";
}
