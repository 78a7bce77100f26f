/*
 * Decodes an event payload into a feature id from bytes 0–1 and a float from bytes 2–5. When the
 * id is a defined FeatureId, the feature's converter turns the float into a typed value. For an
 * undefined id it logs a warning and keeps the raw float as the value.
 */
using Pelrenia.FitPro2.Core.Features;
using fenreVio.Logger;

namespace Pelrenia.FitPro2.Core.Responses.DataObjects;

internal class EventData
{
    public FeatureId FeatureId { get; }
    public float Raw { get; }
    public object? Value { get; }

    private EventData(FeatureId featureId, float raw, object? value)
    {
        FeatureId = featureId;
        Raw = raw;
        Value = value;
    }

    public override string ToString() => $"{FeatureId}: ({Value})";

    public static EventData FromBytes(byte[] bytes)
    {
        var featureId = FeatureIdHelper.FromBytes(
            bytes[0],
            bytes[1]);

        // EventResponse's minimum of six bytes ensures this read stays inside the array.
        var raw = BitConverter.ToSingle(
            bytes,
            startIndex: 2);

        object? featureValue = raw; //Return raw value if cannot be converted
        if (!Enum.IsDefined(typeof(FeatureId), featureId))
        {
            Log.Warn(
                "EventResponse",
                $"No FeatureId defined: {featureId}, value: {raw}");
        }
        else featureValue = featureId
            .GetConverter()
            .FloatToData(raw);

        return new EventData(
            featureId,
            raw,
            featureValue);
    }
}
