/*
 * A LinearLayoutManager for the connected-apps list that turns off predictive item animations. It
 * catches Java index-out-of-bounds errors thrown while laying out children and logs them instead
 * of letting them crash the activity. The IntPtr constructor lets the Android runtime recreate the
 * managed wrapper for an existing Java object.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace Wolf.Android.Views.Settings.ConnectedApps
{
    class ConnectedAppsViewLayoutManager : LinearLayoutManager
    {
        const string Tag = nameof(ConnectedAppsViewLayoutManager);

        protected ConnectedAppsViewLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ConnectedAppsViewLayoutManager(Context context) : base(context)
        {
        }

        public ConnectedAppsViewLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public ConnectedAppsViewLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
        }

        /// <summary>
        /// Returning false makes RecyclerView skip the pre-layout pass that predictive animations
        /// need.
        /// </summary>
        public override bool SupportsPredictiveItemAnimations() => false;

        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            try
            {
                base.OnLayoutChildren(recycler, state);
            }
            catch (IndexOutOfBoundsException exception)
            {
                // The failed layout pass is only logged, so the children it was placing may stay
                // out of date until a later pass.
                Log.Error(Tag, $"Index out of bounds due to Mvx Recycler view error: {exception}");
            }
        }
    }
}
