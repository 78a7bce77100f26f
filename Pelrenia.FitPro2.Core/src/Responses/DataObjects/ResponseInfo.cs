using Pelrenia.FitPro2.Core.Features;

namespace Pelrenia.FitPro2.Core.Responses.DataObjects;

public enum ErrorType : byte
{
    NoError = 0,
    Unassigned = 1,
    Framing = 2,
    CommandNotSupported = 3,
    FeaturesNotSupported = 4,
    WriteNotSupported = 5,
    DataOutOfRange = 6,
    WriteValueNotAllowed = 7
}

/// <summary>
/// What an error reply tells about the error.
/// </summary>
internal interface IErrorInfo
{
}

internal interface IFeatureIdErrorInfo : IErrorInfo
{
    FeatureId? FeatureId { get; }
}

/// <summary>
/// What an extended reply carries.
/// </summary>
internal interface IExtendedInfo
{
}
