/*
 * Turns touches on a slider thumb's value and unit labels and its up and down image buttons into
 * either vertical drag reports or button taps. A Down touch records the start Y, each Move reports
 * the distance from it through Scroll, and Up or Cancel either ends the drag with a final report
 * or raises UpTapped or DownTapped for the touched button.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class SliderThumb : LinearLayout
    {
        private FenrevioTextView valueTextView;
        private FenrevioTextView metricTextView;
        private ImageView upButton;
        private ImageView downButton;
        /// <summary>
        /// Holds the raw Y of the latest Down. All four child views share it, so a drag is measured
        /// from wherever it began.
        /// </summary>
        private float scrollStartY;
        private bool haveScrolled;

        public event EventHandler UpTapped;
        public event EventHandler DownTapped;
        /// <summary>
        /// Receives the offset from the Down point, which is positive when the finger moved up. The
        /// flag is true only for the final report at Up or Cancel.
        /// </summary>
        public Action<float, bool> Scroll { get; set; }

        public string Value
        {
            get => valueTextView.Text;
            set => valueTextView.Text = value;
        }

        public string MetricText
        {
            get => metricTextView.Text;
            set => metricTextView.Text = value;
        }

        public SliderThumb(Context context) : base(context)
        {
            Initialize();
        }
        
        public SliderThumb(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SliderThumb(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this. The layout must be inflated before FindViewById can find
        /// the children.
        /// </summary>
        void Initialize()
        {
            var inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.rallye_custom_seekbar, this, true);

            valueTextView = FindViewById<FenrevioTextView>(Resource.Id.valueTextView);
            metricTextView = FindViewById<FenrevioTextView>(Resource.Id.metricTextView);
            upButton = FindViewById<ImageView>(Resource.Id.upButton);
            upButton.Touch += HandleTouches;
            downButton = FindViewById<ImageView>(Resource.Id.downButton);
            downButton.Touch += HandleTouches;
            valueTextView.Touch += HandleTouches;
            metricTextView.Touch += HandleTouches;
        }

        private void HandleTouches(object sender, TouchEventArgs e)
        {
            var action = e.Event.Action;
            // RawY is in screen coordinates, so the offset isn't skewed if the thumb itself moves
            // during the drag.
            float currentRawY = e.Event.RawY;
            if (action == MotionEventActions.Down)
            {
                scrollStartY = currentRawY;
                haveScrolled = false;
                return;                
            }

            // For example, Down at 500 and Move at 460 gives 40, an upward drag.
            float yDiff = scrollStartY - currentRawY;
            switch (action)
            {
                case MotionEventActions.Move:
                    // A Move that lands exactly on the start Y is not reported and does not mark a
                    // drag.
                    if (Math.Abs(yDiff) > 0)
                    {
                        Scroll?.Invoke(yDiff, false);
                        haveScrolled = true;
                    }

                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // After any reported Move, release never counts as a tap. Untouched-by-drag
                    // releases on the labels raise nothing.
                    if (haveScrolled)
                    {
                        Scroll?.Invoke(yDiff, true);
                    }
                    else if (sender == upButton)
                    {
                        UpTapped?.Invoke(upButton, EventArgs.Empty);
                    }
                    else if (sender == downButton)
                    {
                        DownTapped?.Invoke(downButton, EventArgs.Empty);
                    }

                    break;
            }
        }
    }
}
