/*
 * A single tick mark for ProgressBarView: a thin tick view and a text label inflated from
 * progress_bar_tick_layout, recoloured together as the bar's foreground covers or uncovers it.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;

namespace Wolf.Android.Views.FenrevioProgressBar
{
    public class ProgressTickMarkView : RelativeLayout
    {
        /// <summary>
        /// ProgressBarView.UpdateTickMarkTextColors picks TickColor for uncovered ticks and
        /// TickColorCovered for covered ones.
        /// </summary>
        public static readonly Color TickColor = Color.ParseColor("#FF929292");
        public static readonly Color TickColorCovered = Color.ParseColor("#FFFFFFFF");

        private View _tickView;
        private FenrevioTextView _tickerLabelTextView;

        public string Text { get { return _tickerLabelTextView.Text; } set { _tickerLabelTextView.Text = value; } }

        public ProgressTickMarkView(Context context, string text)
            : base(context)
        {
            View.Inflate(context, Resource.Layout.progress_bar_tick_layout, this);
            _tickView = FindViewById(Resource.Id.progress_bar_ticker_tick);

            _tickerLabelTextView = FindViewById<FenrevioTextView>(Resource.Id.progress_bar_ticker_label);
            _tickerLabelTextView.Text = text;
        }

        public void SetColor(Color color)
        {
            _tickerLabelTextView.SetTextColor(color);
            _tickView.SetBackgroundColor(color);
        }

        /// <summary>
        /// Takes a packed ARGB int, wraps it in a Color, and applies it to both the label text and
        /// the tick, like the Color overload.
        /// </summary>
        public void SetColor(int color)
        {
            _tickerLabelTextView.SetTextColor(new Color(color));
            _tickView.SetBackgroundColor(new Color(color));
        }
    }
}
