/*
 * Marks a range of a text view's text as a tappable link that runs a command. The span sets the
 * link colour and underline when the text is drawn. The static helpers build spannable text,
 * attach one or several spans, and install LinkMovementMethod so taps reach OnClick.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Android.App;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Shire.Android.Controls;
using Splat;

namespace Shire.Android
{
    public class FenrevioLinkText : ClickableSpan
    {
        private readonly ICommand clickCommand;
        private readonly SplatColor linkColor;
        private readonly bool underlined;

        public FenrevioLinkText(ICommand clickCommand, SplatColor linkColor, bool underlined = false)
        {
            this.clickCommand = clickCommand;
            this.linkColor = linkColor;
            this.underlined = underlined;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            // The base call applies the default link style first; the two lines after it then
            // replace its colour and underline setting.
            base.UpdateDrawState(ds);
            ds.Color = linkColor.ToNative();
            ds.UnderlineText = underlined;
        }

        public override void OnClick(View widget)
        {
            // The command is run only if it allows it, always with a null parameter.
            if (clickCommand.CanExecute(null))
            {
                clickCommand.Execute(null);
            }
        }

        public static void SetLinkText(ICommand clickCommand, FenrevioTextView view, SplatColor linkColor, string text,
	        int linkStartIndex = 0, int linkEndIndex = -1, bool underlined = false)
        {
            // A value of -1 means "to the end": for "Read terms" with start 0, the span covers 0
            // to 10.
            if (linkEndIndex == -1)
            {
                linkEndIndex = text.Length;
            }

            var sb = new SpannableStringBuilder(text);
	        var clickableSpan = new FenrevioLinkText(clickCommand, linkColor, underlined);
	        // Both ends are exclusive, so text inserted right at either edge does not become part
	        // of the link.
	        sb.SetSpan(clickableSpan, linkStartIndex, linkEndIndex, SpanTypes.ExclusiveExclusive);
	        view.TextFormatted = sb;
	        // Without this movement method the view does not pass taps to the clickable spans.
	        view.MovementMethod = new LinkMovementMethod();
        }
        
        public static void SetMultipleLinksText(List<MultipleLinksText> multipleLinksText, FenrevioTextView view, SplatColor linkColor, string text, bool underlined = false)
        {
	        var sb = new SpannableStringBuilder(text);
	        
	        foreach (var linksText in multipleLinksText)
	        {
				var clickableSpan = new FenrevioLinkText(linksText.command, linkColor, underlined);
				// Each entry adds its own span with its own command but the same colour and
				// underline setting.
				sb.SetSpan(clickableSpan, linksText.startIndex, linksText.endIndex, SpanTypes.ExclusiveExclusive);
	        }
	        
	        view.TextFormatted = sb;
	        view.MovementMethod = new LinkMovementMethod();
        }
    }
    
    public class MultipleLinksText
    {
	    /// <summary>
	    /// The start and end indexes are passed straight to SetSpan, with the end position not
	    /// included.
	    /// </summary>
	    public ICommand command { get; }
	    public int startIndex { get; }
	    public int endIndex { get; }

	    public MultipleLinksText(ICommand command, int startIndex, int endIndex)
	    {
		    this.command = command;
		    this.startIndex = startIndex;
		    this.endIndex = endIndex;
	    }
    }
}
