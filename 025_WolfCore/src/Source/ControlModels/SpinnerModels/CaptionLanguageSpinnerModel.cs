/*
 * A spinner item for a closed-caption language. The language's Name is its caption, and the
 * language object is kept for the selection.
 */
using fenreVio.Video.ClosedCaptions;
using Wolf.Core.ControlModels.SpinnerModels;

namespace Wolf.Core.Source.ControlModels.SpinnerModels
{
    public class CaptionLanguageSpinnerModel : FenrevioSpinnerModel
    {
        public CaptionLanguageSpinnerModel(int index, ClosedCaptionLanguage language) : base(index, language.Name)
        {
            Language = language;
        }

        public ClosedCaptionLanguage Language { get; }
    }
}
