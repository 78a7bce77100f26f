/*
 * A scroll view that reports each change in scroll position to a single settable handler, passing
 * the new and old horizontal and vertical offsets. The base class handles the change after the
 * handler returns.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Wolf.Android.Controls
{
    public class NavigationScrollView : ScrollView
    {
        public NavigationScrollView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            
        }

        public NavigationScrollView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            
        }

        public NavigationScrollView(Context context)
            : base(context)
        {
            
        }

        /// <summary>
        /// A plain property rather than an event, so assigning it replaces any earlier handler. It
        /// is invoked on every scroll change without a null check, so it has to be set before the
        /// view scrolls.
        /// </summary>
        public EventHandler<NavigationScrollEventArgs> ScrollEventHandler { get; set; }
        
        protected override void OnScrollChanged(int horizontal, int vertical, int oldHorizontal, int oldVertical)
        {
            ScrollEventHandler(this, new NavigationScrollEventArgs {
                Horizontal = horizontal,
                Vertical = vertical,
                OldHorizontal = oldHorizontal,
                OldVertical = oldVertical,
            });

            base.OnScrollChanged(horizontal, vertical, oldHorizontal, oldVertical);
        }
    }

    /// <summary>
    /// Holds the scroll offsets in pixels, as the base ScrollView reports them.
    /// </summary>
    public class NavigationScrollEventArgs : EventArgs
    {
        public int Horizontal { get; set; }

        public int Vertical { get; set; }

        public int OldHorizontal { get; set; }

        public int OldVertical { get; set; }
    }
}
