/*
 * Aliases share values: Boolean and BooleanDefaultFalse equal Bool, StringDefaultEmpty equals
 * String, and IntDefaultZero equals Int.
 */
namespace Shire.Core.Services
{
    public enum FeatureFlagType
    {
        Bool,
        Boolean = Bool,
        String,
        Int,
        WebviewUrl,
        JsonDefinedReturnJsonObject,
        BooleanDefaultFalse = Bool,
        StringDefaultEmpty = String,
        IntDefaultZero = Int,
        Json,
        Verbose,
        Force
    }

}
