namespace Shire.Core.Services
{
    /// <summary>
    /// The type of value a feature flag holds.
    /// </summary>
    public enum FeatureFlagType
    {
        Bool,
        String,
        Int,
        WebviewUrl,
        JsonDefinedReturnJsonObject,
        BooleanDefaultFalse = Bool,
        StringDefaultEmpty = String,
        IntDefaultZero = Int,
        Boolean = Bool,
        Json = JsonDefinedReturnJsonObject,
        Force
    }

}
