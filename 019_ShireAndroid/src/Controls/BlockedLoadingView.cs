using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;

namespace Shire.Android.Controls
{
    /// <summary>
    /// An overlay that blocks the screen beneath it while something loads: a spinner over a coloured background with
    /// an optional line of text. It takes every touch, so nothing behind it can be used while it is shown.
    /// BackgroundColor and TextColor are colour resource ids.
    /// </summary>
    public class BlockedLoadingView : LinearLayout
    {
        ProgressBar progressBar;
        FenrevioTextView textView;
        int backgroundColor;
        int textColor;

        public BlockedLoadingView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BlockedLoadingView(Context context) : base(context)
        {
            Init(context);
        }

        public BlockedLoadingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public BlockedLoadingView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
        }

        public int BackgroundColor
        {
            get => backgroundColor;
            set
            {
                backgroundColor = value;
                SetBackgroundColor(Context.GetColorCompat(value));
            }
        }

        public int TextColor
        {
            get => textColor;
            set
            {
                textColor = value;
                textView?.SetTextColor(Context.GetColorCompat(value));
            }
        }

        public string Text
        {
            get => textView?.Text;
            set
            {
                if (textView == null)
                    return;
                textView.Text = value;
                textView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        void Init(Context context)
        {
            Clickable = true;
            Focusable = true;

            Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.Center);

            progressBar = new ProgressBar(context) { Indeterminate = true };
            AddView(progressBar, new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));

            textView = new FenrevioTextView(context) { Visibility = ViewStates.Gone, Gravity = GravityFlags.Center };
            AddView(textView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
        }

        /// <summary>
        /// Every touch stops here while the overlay is shown.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) => true;
    }
}
