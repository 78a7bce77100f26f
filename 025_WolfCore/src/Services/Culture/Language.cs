/*
 * Enumerates languages with ordinal values from zero, plus SystemDefault, Unknown and Debug
 * entries.
 */
namespace Wolf.Core.Services.Culture
{
    public enum Language
    {
        Klingon,
        English,
        German,
        Spanish,
        French,
        Italian,
        Dutch,
        Norwegian,
        Portuguese,
        Russian,
        Chinese,
        SystemDefault,
        Unknown,
        Debug
    }
}
