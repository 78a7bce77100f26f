/*
 * A composite view that shows either a tappable refresh icon or a progress indicator in the same
 * spot. Init inflates refresh_layout into this view and keeps references to both children.
 * IsRefreshing switches which one is shown, and Refresh subscribers are attached straight to the
 * icon's Click.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RelativeLayout = Android.Widget.RelativeLayout;

namespace Wolf.Android.Controls
{
    public class RefreshButton : RelativeLayout
    {
        View progressBar;
        ImageButton refreshButton;

        /// <summary>
        /// Handlers go straight onto the inner button's Click, so subscribers receive the button,
        /// not this view, as the sender.
        /// </summary>
        public event EventHandler Refresh
        {
            add { refreshButton.Click += value; }
            remove { refreshButton.Click -= value; }
        }

        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                // Setting the current value again returns early, so visibility changes only on a
                // real change.
                if (value == _isRefreshing)
                    return;

                _isRefreshing = value;

                // Gone rather than Invisible frees the slot, so only one of the two children takes
                // up space at a time.
                if (_isRefreshing)
                {
                    progressBar.Visibility = ViewStates.Visible;
                    refreshButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    progressBar.Visibility = ViewStates.Gone;
                    refreshButton.Visibility = ViewStates.Visible;
                }
            }
        }

        #region Constructors
        public RefreshButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public RefreshButton(Context context) : base(context)
        {
            Init(context);
        }

        public RefreshButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public RefreshButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public RefreshButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }
        #endregion

        private void Init(Context context)
        {
            var inflater = LayoutInflater.From(context);
            // Passing true attaches the inflated children to this view, which is why FindViewById
            // on this view finds progressBar and refreshButton.
            inflater.Inflate(Resource.Layout.refresh_layout, this, true);

            progressBar = FindViewById(Resource.Id.progressBar);
            refreshButton = FindViewById<ImageButton>(Resource.Id.refreshButton);
        }
    }
}
