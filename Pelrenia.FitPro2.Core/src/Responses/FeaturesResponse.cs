/*
 * Parses a features response into the list of feature ids it carries, two bytes per id.
 * VerifyPayload adds two checks to the base ones, enough bytes for the declared length and an even
 * length, so ParsePayload can step through whole byte pairs. A zero-length payload passes and
 * yields an empty list, which ToString shows as the end of the list.
 */
using Pelrenia.FitPro2.Core.Features;

namespace Pelrenia.FitPro2.Core.Responses;

internal class FeaturesResponse(Device device, byte payloadLength, byte[] payload) : ResponseBase<List<FeatureId>>(
    device,
    Responses.Response.Features,
    payloadLength,
    payload)
{
    /// <summary>
    /// Zero, because an empty payload is a valid reply.
    /// </summary>
    protected override int MinPayloadLength => 0;

    protected override void VerifyPayload(byte[] bytes)
    {
        base.VerifyPayload(bytes);
        // Checks the declared length against the array length, because parsing steps by the declared
        // length.
        if (bytes.Length < payloadLength)
        {
            throw new ArgumentException(
                $"{GetType()} declared a payload of {payloadLength} bytes, but only {bytes.Length} bytes were received");
        }
        if (payloadLength % 2 != 0)
        {
            throw new ArgumentException(
                $"{GetType()} should have an evenly-sized payload, but payload was {payloadLength} bytes");
        }
    }

    protected override List<FeatureId> ParsePayload(byte[] bytes)
    {
        var features = new List<FeatureId>();
        // Relies on VerifyPayload having checked that the array holds payloadLength bytes.
        for (var i = 0; i < payloadLength; i += 2)
        {
            // A declared length of 4 reads pairs at indexes 0–1 and 2–3, and bytes beyond the
            // declared length are ignored.
            var feature = FeatureIdHelper.FromBytes(
                bytes[i],
                bytes[i + 1]);
            features.Add(feature);
        }
        return features;
    }

    public override string ToString() =>
        $"{Device}:{Response} - {(Payload.Count == 0 ? "End of List" : string.Join(", ", Payload))}";
}
