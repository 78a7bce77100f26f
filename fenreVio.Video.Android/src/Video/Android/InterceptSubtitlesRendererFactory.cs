/*
 * Builds the default set of ExoPlayer renderers but sends decoded subtitle cues to an output
 * chosen at construction.
 */
using Android.Content;
using Android.OS;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Text;
using System.Collections.Generic;

namespace fenreVio.Video.Android
{
	public class InterceptSubtitlesRendererFactory : DefaultRenderersFactory
	{
        readonly ITextOutput textOutput;

		public InterceptSubtitlesRendererFactory(Context context, ITextOutput textOutput) : base(context)
        {
            this.textOutput = textOutput;
		}

        /// <summary>
        /// Ignores the player's output argument and adds a single text renderer, which still posts
        /// on outputLooper.
        /// </summary>
        protected override void BuildTextRenderers(Context context, ITextOutput output, Looper outputLooper, int extensionRendererMode, IList<IRenderer> @out)
        {
            @out.Add(new TextRenderer(textOutput, outputLooper));
        }
    }
}
