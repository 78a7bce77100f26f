/*
 * Decodes an extended response. The first byte selects the info kind, and the remaining bytes go
 * to the matching IExtendedInfo. Kinds without data give NoExtendedInfo. Product info reads a
 * product-info type byte and then the rest as UTF-8 text. Any other kind throws.
 */
using Pelrenia.FitPro2.Core.DataObjects;
using System.Text;

namespace Pelrenia.FitPro2.Core.Responses.DataObjects;

internal class ExtendedData
{
    public ExtendedInfoType ExtendedInfoType { get; }
    public IExtendedInfo ExtendedInfo { get; }

    private ExtendedData(ExtendedInfoType extendedInfoType, IExtendedInfo extendedInfo)
    {
        ExtendedInfoType = extendedInfoType;
        ExtendedInfo = extendedInfo;
    }

    public override string ToString() => $"{ExtendedInfoType}:{ExtendedInfo}";

    public static ExtendedData FromPayload(byte[] bytes)
    {
        // Takes the whole array after byte 0, not a declared length.
        var infoType = bytes[0];
        var extendedInfo = GetExtendedInfo(
            infoType: (ExtendedInfoType)infoType,
            payload: bytes
                .Skip(1)
                .ToArray());
        return new ExtendedData((ExtendedInfoType)infoType, extendedInfo);
    }

    private static IExtendedInfo GetExtendedInfo(
        ExtendedInfoType infoType,
        byte[] payload) => infoType switch
    {
        ExtendedInfoType.NoInfo or
            ExtendedInfoType.Unknown => new NoExtendedInfo(),
        ExtendedInfoType.ProductInfo => new ExtendedProductInfo(payload),
        _ => throw new ArgumentOutOfRangeException($"Unable to get extended info from ExtendedInfo {infoType}")
    };
}

internal class NoExtendedInfo : IExtendedInfo
{
}

internal class ExtendedProductInfo : IExtendedInfo
{
    public ProductInfoType InfoType { get; }
    public string Info { get; }

    /// <summary>
    /// ExtendedResponse requires two bytes, so this payload holds at least the type byte; with
    /// exactly one byte, Info is an empty string.
    /// </summary>
    public ExtendedProductInfo(byte[] payload)
    {
        InfoType = (ProductInfoType)payload[0];
        Info = Encoding.UTF8.GetString(
            payload,
            index: 1,
            count: payload.Length - 1);
    }

    public override string ToString() => $"{InfoType}:{Info}";
}
