/*
 * Language code constants the app uses; Norwegian is given as "nb" rather than "no", and Klingon
 * has a separate pair of codes.
 */
namespace Shire.Core.Culture
{
    public static class LanguageCodes
    {
        public const string ChineseLanguageCode = "zh";
        public const string DutchLanguageCode = "nl";
        public const string EnglishLanguageCode = "en";
        public const string FrenchLanguageCode = "fr";
        public const string GermanLanguageCode = "de";
        public const string ItalianLanguageCode = "it";
        public const string NorwegianLanguageCode = "nb";
        public const string PortugueseLanguageCode = "pt";
        public const string RussianLanguageCode = "ru";
        public const string SpanishLanguageCode = "es";

        /// <summary>
        /// Klingon uses "te" in general, while the webview gets the region-qualified "te-ST".
        /// </summary>
        public const string KlingonLanguageCode = "te";
        public const string KlingonWebviewLanguageCode = "te-ST";
    }
}
