/*
 * Pairs a language with a display title and a selected flag for one list entry; a null title falls
 * back to the language's enum name.
 */
using Wolf.Core.Services.Culture;

namespace Wolf.Core.ViewModels.Settings.Languages
{
    public class LanguageItem
    {
        public string Title { get; set; }
        public Language Language { get; set; }
        public bool Selected { get; set; }

        public LanguageItem(Language language, string title, bool selected)
        {
            Language = language;
            Title = title ?? language.ToString();
            Selected = selected;
        }
    }
}
