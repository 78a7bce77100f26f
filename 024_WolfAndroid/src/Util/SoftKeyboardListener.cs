/*
 * Detects the on-screen keyboard by watching global layout passes on the activity's root view. It
 * compares the view bottom with the visible frame and raises an appear or disappear event.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Shire.Core.Util.Extensions;

namespace Wolf.Android.Util
{
    public class SoftKeyboardListener
    {
        /// <summary>
        /// The threshold is in dp and is multiplied by screen density at runtime.
        /// </summary>
        static readonly int SoftKeyboardHeightDPThreshold = 128;
        readonly Activity activity;
        public event EventHandler KeyboardDidAppear;
        public event EventHandler KeyboardDidDisappear;

        public SoftKeyboardListener(Activity activity)
        {
            activity.ThrowIfNull("activity");
            
            this.activity = activity;
        }

        protected View RootView
        {
            get
            {
                return activity.Window.DecorView.RootView;
            }
        }

        /// <summary>
        /// Must be paired with EndTrackKeyboard, and each Begin call adds another handler.
        /// </summary>
        public void BeginTrackKeyboard()
        {
            RootView.ViewTreeObserver.GlobalLayout += ViewTreeObserverGlobalLayout;
        }

        public void EndTrackKeyboard()
        {
            RootView.ViewTreeObserver.GlobalLayout -= ViewTreeObserverGlobalLayout;
        }

        void ViewTreeObserverGlobalLayout(object sender, EventArgs e)
        {
            var r = new Rect();

            //r will be populated with the coordinates of your view 
            //that area still visible.
            var view = RootView;
            view.GetWindowVisibleDisplayFrame(r);

            var metrics = view.Resources.DisplayMetrics;
            var heightDiff = view.Bottom - r.Bottom;
            // The hidden height is compared in pixels. At density 2.0 the threshold is 256 px, so
            // a 700 px gap counts as a visible keyboard.
            var visible = heightDiff > SoftKeyboardHeightDPThreshold * metrics.Density;
            if (visible)
            {
                // One of the two events is raised on every layout pass, not only on changes, so
                // handlers can receive repeated events.
                KeyboardDidAppear?.Invoke(this, e);
            }
            else
            {
                KeyboardDidDisappear?.Invoke(this, e);
            }
        }
    }
}
