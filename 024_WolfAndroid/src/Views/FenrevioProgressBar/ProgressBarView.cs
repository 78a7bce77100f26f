/*
 * Draws a horizontal progress bar with three parts: a coloured foreground whose width is a
 * fraction of the measured background width, two indicator views that follow its right end, and
 * tick marks whose colour shows whether the foreground covers them. Width is measured once, in the
 * first pre-draw pass. Init hands control to an IFenrevioProgressBarUpdater, which creates ticks
 * and receives raw progress values. UpdateProgressBar, ForceUpdateProgress and
 * UpdateTickMarkTextColors work on the percent stored in lastProgressPercent, where 1.0 counts as
 * full.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using System;
using System.Collections.Generic;
using Java.Lang;
using Exception = System.Exception;
using Math = System.Math;
using Thread = Java.Lang.Thread;
using Void = Java.Lang.Void;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.Interfaces;

namespace Wolf.Android.Views.FenrevioProgressBar
{
    public class ProgressBarView : LinearLayout
    {
        protected static readonly Color ForegroundColor = Color.ParseColor("#FF99CC00");
        protected static readonly Color BackgroundColor = Color.ParseColor("#FFFFFFFF");

        protected View foregroundView;
        public View ForegroundView => foregroundView;

        protected View backgroundView;
        public View BackgroundView => backgroundView;

        protected View topIndicatorView;
        protected View bottomIndicatorView;

        protected RelativeLayout tickRelativeLayout;
        public RelativeLayout TickRelativeLayout => tickRelativeLayout;

        protected FenrevioTextView progressLabelTextView;
        public TextView ProgressLabelTextView => progressLabelTextView;

        protected IFenrevioProgressBarUpdater progressBarUpdater;

        protected List<ProgressTickMarkView> tickMarks;

        protected double targetValue = 0;
        public double TargetValue => targetValue;

        /// <summary>
        /// Shown fraction of the bar; the next animation starts from it.
        /// </summary>
        protected double lastProgressPercent = 0;

        /// <summary>
        /// Background width in pixels, which stays 0 until the first pre-draw pass measures it, so
        /// any width computed before then is 0.
        /// </summary>
        protected double progressBarWidth = 0;
        public double ProgressBarWidth => progressBarWidth;

        public ProgressBarView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            View.Inflate(context, Resource.Layout.progress_bar_layout, this);

            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.FenrevioProgressBar);

            progressLabelTextView = FindViewById<FenrevioTextView>(Resource.Id.progress_bar_info_label);
            progressLabelTextView.Text = AppStrings.workout;

            foregroundView = FindViewById(Resource.Id.progress_bar_foreground);
            foregroundView.SetBackgroundColor(a.GetColor(Resource.Styleable.FenrevioProgressBar_foregroundColor, (int)ForegroundColor));

            tickRelativeLayout = FindViewById<RelativeLayout>(Resource.Id.progress_bar_top_frame);
            topIndicatorView = FindViewById(Resource.Id.progress_bar_top_indicator);
            bottomIndicatorView = FindViewById(Resource.Id.progress_bar_bottom_indicator);
            backgroundView = FindViewById(Resource.Id.progress_bar_background);
            backgroundView.SetBackgroundColor(a.GetColor(Resource.Styleable.FenrevioProgressBar_backgroundColor, (int)BackgroundColor));

            // Registers the one-shot handler that measures the bar after layout has sized it;
            // MeasuredWidth read in the constructor would be 0.
            backgroundView.ViewTreeObserver.PreDraw += PreDrawUpdateUI;

            a.Recycle();

            tickMarks = new List<ProgressTickMarkView>();
        }

        /// <summary>
        /// Must run before UpdateProgress, which calls the updater without a null check; the
        /// updater is asked to create its ticks immediately.
        /// </summary>
        public void Init(double targetValue, IFenrevioProgressBarUpdater updater)
        {
            this.targetValue = targetValue;
            this.progressBarUpdater = updater;

            progressBarUpdater.InitTicks();
        }

        public void AddTickMark(ProgressTickMarkView tickMark)
        {

            tickRelativeLayout.AddView(tickMark);
        }

        public void AddTickMarkToList(ProgressTickMarkView tickMark)
        {
            tickMarks.Add(tickMark);
        }

        /// <summary>
        /// Returns null for an index at or past the count; a negative index still reaches the list
        /// indexer and throws.
        /// </summary>
        public ProgressTickMarkView GetTickMark(int index)
        {
            if (index < tickMarks.Count)
            {
                return tickMarks[index];
            }
            return null;
        }

        public void UpdateProgress(double progress)
        {
            progressBarUpdater.UpdateProgress(progress);
        }

        public void UpdateProgressBar(double percent)
        {
            // Only equal or forward moves animate: from 0.4 to 0.6 the foreground grows, but from
            // 0.4 to 0.3 nothing moves. The value 0.3 is still stored, so the next animation
            // starts at 0.3 and tick coverage is judged against it.
            if (percent >= lastProgressPercent)
            {
                new AnimateForegroundProgressAsync(lastProgressPercent, percent, this).Execute();
            }

            lastProgressPercent = percent;
        }

        public void UpdateTickMarkTextColors()
        {
            foreach (ProgressTickMarkView tickMark in tickMarks)
            {
                // Right edge of the tick in pixels, less 4 dp of slack: width 40, left margin 470
                // and density 2 give 40 + 470 - 8 = 502. The cast requires the tick to sit in a
                // RelativeLayout, where AddTickMark places it.
                var farRightInPixels = tickMark.Width + ((RelativeLayout.LayoutParams)tickMark.LayoutParameters).LeftMargin - (int)PxFromDp(4);
                tickMark.SetColor(IsTickCovered(farRightInPixels) ? ProgressTickMarkView.TickColorCovered : ProgressTickMarkView.TickColor);
            }
        }

        private bool IsTickCovered(int currentWidth)
        {
            // A tick counts as covered when its edge lies left of the filled width, or whenever
            // the bar is full. With width 1000 and percent 0.5, edge 502 is not covered; at 0.51
            // (filled 510) it is.
            return currentWidth < (progressBarWidth * lastProgressPercent) || lastProgressPercent >= 1.0;
        }

        public void RemoveAllTickMarks()
        {
            tickMarks.Clear();
            tickRelativeLayout.RemoveAllViews();
        }

        public void RemoveLastTick()
        {
            if (tickMarks.Count > 0)
            {
                tickRelativeLayout.RemoveView(tickMarks[tickMarks.Count - 1]);
            }
        }

        public double ProgressPercent { get { return lastProgressPercent; } }

        public void ForceUpdateProgress(double progress)
        {
            // The percent is stored at once, but the width is applied on the foreground's next
            // pre-draw, using progressBarWidth as measured by then. Unlike the animation, this
            // path leaves the indicator margins unchanged.
            lastProgressPercent = progress;
            
            EventHandler<ViewTreeObserver.PreDrawEventArgs> forcePreDraw = null;
            forcePreDraw = (sender, e) =>
            {
                foregroundView.ViewTreeObserver.PreDraw -= forcePreDraw;
                        
                var params_ = (RelativeLayout.LayoutParams)foregroundView.LayoutParameters;

                if (params_ == null)
                {
                    params_ = new RelativeLayout.LayoutParams(0, LayoutParams.MatchParent);
                }

                params_.Width = (int)(progressBarWidth * progress);

                foregroundView.LayoutParameters = params_;
            };

            foregroundView.ViewTreeObserver.PreDraw += forcePreDraw;
        }

        private void PreDrawUpdateUI(object sender, ViewTreeObserver.PreDrawEventArgs e)
        {
            //Remove this callback because it should only be executed on init.
            backgroundView.ViewTreeObserver.PreDraw -= PreDrawUpdateUI;

            progressBarWidth = backgroundView.MeasuredWidth;


            // The updater is still null if Init has not run before the first draw, hence the
            // null-conditional call.
            progressBarUpdater?.UpdateTickUi();
        }

        private float PxFromDp(int dp)
        {
            return Context.Resources.DisplayMetrics.Density * dp;
        }

        /// <summary>
        /// Moves the foreground width and both indicator margins from one percent to another. Pixel
        /// positions are computed in RunInBackground and applied in OnProgressUpdate, which
        /// AsyncTask runs on the UI thread.
        /// </summary>
        private class AnimateForegroundProgressAsync : AsyncTask<Void, int, Void>
        {
            /// <summary>
            /// With one step, the loop publishes only the end position.
            /// </summary>
            private static int DurationMillis = 1;

            private double startPercent;
            private double endPercent;

            private RelativeLayout.LayoutParams foregroundParams;
            private LinearLayout.LayoutParams bottomIndicatorParams;
            private LinearLayout.LayoutParams topIndicatorParams;

            private readonly ProgressBarView myParent;

            public AnimateForegroundProgressAsync(double startPercent, double endPercent, ProgressBarView myParent)
            {
                this.startPercent = startPercent;
                this.endPercent = endPercent;
                this.myParent = myParent;
                this.foregroundParams = (RelativeLayout.LayoutParams)myParent.foregroundView.LayoutParameters;
                if (foregroundParams == null)
                {
                    foregroundParams = new RelativeLayout.LayoutParams(0, LayoutParams.MatchParent);
                }
                this.bottomIndicatorParams = (LinearLayout.LayoutParams)myParent.bottomIndicatorView.LayoutParameters;
                this.topIndicatorParams = (LinearLayout.LayoutParams)myParent.topIndicatorView.LayoutParameters;
            }

            protected override void OnProgressUpdate(params int[] values)
            {
                foregroundParams.Width = values[0];
                myParent.foregroundView.LayoutParameters = foregroundParams;

                // Each indicator sits the progress_bar_pointer dimension to the right of the
                // foreground end: at a 400 px width and a 10 px pointer, both margins become 410.
                bottomIndicatorParams.LeftMargin = values[0] + myParent.Context.Resources.GetDimensionPixelSize(Resource.Dimension.progress_bar_pointer);
                topIndicatorParams.LeftMargin = values[0] + myParent.Context.Resources.GetDimensionPixelSize(Resource.Dimension.progress_bar_pointer);

                myParent.bottomIndicatorView.LayoutParameters = bottomIndicatorParams;
                myParent.topIndicatorView.LayoutParameters = topIndicatorParams;
            }

            protected override Void RunInBackground(params Void[] @params)
            {
                // Pixel endpoints are truncated from the measured width. At width 800, going from
                // 0.25 to 0.5 gives 200 and 400, a diff of 200, and with one step the loop
                // publishes 200 + 1 * 200 = 400.
                int startPx = (int)(myParent.progressBarWidth * startPercent);
                int endPx = (int)(myParent.progressBarWidth * endPercent);

                int diff = endPx - startPx;

                double incrementLength = ((double)diff) / ((double)DurationMillis);

                for (int i = 0; i < DurationMillis; i++)
                {
                    var progress = startPx + ((i + 1) * incrementLength);

                    PublishProgress((int)progress);
                    try
                    {
                        Thread.Sleep(1);
                    }
                    catch (InterruptedException)
                    {
                    }
                }

                return null;
            }
        }
    }
}
