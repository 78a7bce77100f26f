/*
 * Search modes: the last value less than or equal, or the first value greater than or equal.
 */
namespace Shire.Core.Util
{
    public enum StatListSearchType
    {
        LastValueLessThanOrEqual,
        FirstValueGreaterThanOrEqual,
    }

}
