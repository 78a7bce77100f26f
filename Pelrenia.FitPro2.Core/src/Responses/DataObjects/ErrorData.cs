/*
 * Decodes the body of an error response. The first byte names the failed command (its low four
 * bits), the second byte gives the error kind, and the bytes after those go to an info object
 * chosen by that kind. GetErrorInfo gives NoErrorInfo for kinds that carry no extra data and
 * throws for any kind it does not list. The info classes read feature ids as byte pairs through
 * FeatureIdHelper and, where a value follows, a four-byte float at offset 2.
 */
using Pelrenia.FitPro2.Core.Commands;
using Pelrenia.FitPro2.Core.Features;
using Pelrenia.FitPro2.Core.Utils;

namespace Pelrenia.FitPro2.Core.Responses.DataObjects;

internal class ErrorData
{
    public Command ErroneousCommand { get; }
    public ErrorType ErrorValue { get; }
    public IErrorInfo ErrorInfo { get; }

    private ErrorData(Command erroneousCommand,
        ErrorType errorValue,
        IErrorInfo errorInfo)
    {
        ErroneousCommand = erroneousCommand;
        ErrorValue = errorValue;
        ErrorInfo = errorInfo;
    }

    /// <summary>
    /// payloadLength bounds the info slice. With a length of 8, bytes 2 to 7 become six info bytes;
    /// a length under 2 gives Take a negative count, which yields an empty array.
    /// </summary>
    public static ErrorData FromPayload(byte[] bytes, int payloadLength)
    {
        var erroneousCommand = bytes[0]
            .ToDeviceCommand()
            .command;

        // The cast accepts any byte value, but GetErrorInfo throws ArgumentOutOfRangeException for
        // a value it does not list.
        var errorValue = (ErrorType)bytes[1];

        var errorInfo = GetErrorInfo(
            errorType: errorValue,
            payload: bytes
                .Skip(2)
                .Take(payloadLength - 2)
                .ToArray());

        return new ErrorData(
            erroneousCommand,
            errorValue,
            errorInfo);
    }

    private static IErrorInfo GetErrorInfo(ErrorType errorType, byte[] payload) => errorType switch
    {
        ErrorType.NoError
            or ErrorType.Unassigned
            or ErrorType.Framing
            or ErrorType.CommandNotSupported => new NoErrorInfo(),
        ErrorType.FeaturesNotSupported => new UnsupportedFeatureInfo(payload),
        ErrorType.WriteNotSupported => new WriteNotSupported(payload),
        ErrorType.DataOutOfRange => new OutOfRangeInfo(payload),
        ErrorType.WriteValueNotAllowed => new WriteValueNotAllowedInfo(payload),
        _ => throw new ArgumentOutOfRangeException($"Unable to get error info from ErrorType {errorType}")
    };

    public override string ToString() => $"Command: {ErroneousCommand}, Value: {ErrorValue}, Info: {ErrorInfo}";
}

/// <summary>
/// Returned for error kinds whose info bytes are ignored.
/// </summary>
internal class NoErrorInfo : IErrorInfo
{
    public override string ToString() => "None";
}

internal class UnsupportedFeatureInfo : IErrorInfo
{
    public List<FeatureId> UnsupportedFeatures { get; }

    public UnsupportedFeatureInfo(byte[] bytes)
    {
        var unsupportedFeatures = new List<FeatureId>();

        // Reads consecutive two-byte feature ids, so four info bytes give two features.
        for (var i = 0; i < bytes.Length; i += 2)
        {
            var feature = FeatureIdHelper.FromBytes(
                bytes[i],
                bytes[i + 1]);
            unsupportedFeatures.Add(feature);
        }

        UnsupportedFeatures = unsupportedFeatures;
    }

    public override string ToString() =>
        string.Join(", ", UnsupportedFeatures.Select(x => x.ToString())) ?? "";
}

internal class WriteNotSupported(byte[] bytes) : IFeatureIdErrorInfo
{
    /// <summary>
    /// Reads only the first two bytes and ignores any bytes after them.
    /// </summary>
    public FeatureId? FeatureId { get; } = FeatureIdHelper.FromBytes(
        bytes[0],
        bytes[1]);

    public override string ToString() => $"{FeatureId}";
}

internal class OutOfRangeInfo : IFeatureIdErrorInfo
{
    public FeatureId? FeatureId { get; }
    public float ExceededValue { get; }

    public OutOfRangeInfo(byte[] bytes)
    {
        FeatureId = FeatureIdHelper.FromBytes(
            bytes[0],
            bytes[1]);

        // BitConverter reads the float at offset 2 in the machine's byte order, so this
        // constructor expects at least six bytes.
        ExceededValue = BitConverter.ToSingle(
            bytes,
            2);
    }

    public override string ToString() => $"Feature Id written to: {FeatureId}, Exceeded value: {ExceededValue}";
}

internal class WriteValueNotAllowedInfo : IFeatureIdErrorInfo
{
    public FeatureId? FeatureId { get; }
    public float? NotAllowedValue { get; }

    public WriteValueNotAllowedInfo(byte[] bytes)
    {
        // With fewer than two bytes, both properties stay null.
        if (bytes.Length >= 2)
        {
            FeatureId = FeatureIdHelper.FromBytes(
                bytes[0],
                bytes[1]);

            if (bytes.Length >= 3)
            {
                NotAllowedValue = BitConverter.ToSingle(
                    bytes,
                    2);
            }
        }
    }

    public override string ToString() =>
        $"Feature Id written to: {FeatureId}, Value was not allowed: {NotAllowedValue}";
}
