namespace fenreVio.Video.ClosedCaptions
{
    public class ClosedCaptionLanguage {

        /// <summary>
        /// Neither argument is checked, so null values are stored as given.
        /// </summary>
        public ClosedCaptionLanguage(string name, string languageCode)
        {
            Name = name;
            LanguageCode = languageCode;
        }

        /// <summary>
        /// The name of the closed caption language.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// ISO_639-2 compliant language code of the language (e.g. "en" for English).
        /// </summary>
        public string LanguageCode { get; }
    }
}
