/*
 * Builds a horizontal drawer row entirely in code: an icon, a stretching column with title and
 * subtitle, then a label and a badge. The public properties write straight into the child text
 * views, and the optional ones are hidden or shown as their values demand. Every child view is
 * made in Initialize, which only the two Context constructors run. A row built from a Java
 * reference has no children, so its getters return null or false and its setters do nothing.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// A row of the navigation drawer: its icon, a title with an optional subtitle below, and a badge (a count)
    /// at the end. The row is the click target.
    /// </summary>
    [Register("wolf.android.controls.NavigationDrawerMenuItem")]
    public class NavigationDrawerMenuItem : LinearLayout
    {
        /// <summary>
        /// These stay null until Initialize runs, which is why each property below checks for that
        /// before touching its view.
        /// </summary>
        private TextView titleView;
        private TextView subtitleView;
        private TextView badgeView;
        private TextView labelView;

        public NavigationDrawerMenuItem(Context context) : base(context)
        {
            Initialize(context);
        }

        public NavigationDrawerMenuItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected NavigationDrawerMenuItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ImageView MainIcon { get; private set; }

        public string Title
        {
            get => titleView?.Text;
            set
            {
                if (titleView != null)
                    titleView.Text = value;
            }
        }

        /// <summary>Hidden while empty.</summary>
        public string Subtitle
        {
            get => subtitleView?.Text;
            set
            {
                if (subtitleView == null)
                    return;
                subtitleView.Text = value;
                // Visibility follows the text on every set, so clearing the subtitle collapses its
                // line and leaves the title alone in the column.
                subtitleView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public string BadgeText
        {
            get => badgeView?.Text;
            set
            {
                if (badgeView != null)
                    badgeView.Text = value;
            }
        }

        public bool BadgeVisible
        {
            // With no view this compares null with Visible, so it reads false instead of throwing.
            get => badgeView?.Visibility == ViewStates.Visible;
            set
            {
                if (badgeView != null)
                    badgeView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>A short label beside the title (e.g. an upgrade prompt); shown only while LabelVisible.</summary>
        public string LabelText
        {
            get => labelView?.Text;
            set
            {
                if (labelView != null)
                    labelView.Text = value;
            }
        }

        public bool LabelVisible
        {
            get => labelView?.Visibility == ViewStates.Visible;
            set
            {
                if (labelView != null)
                    labelView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Horizontal;
            Clickable = true;

            MainIcon = new ImageView(context);
            var texts = new LinearLayout(context) { Orientation = Orientation.Vertical };
            titleView = new TextView(context);
            // Subtitle, badge and label start Gone, so a new row shows only the icon and title
            // until those properties are set.
            subtitleView = new TextView(context) { Visibility = ViewStates.Gone };
            badgeView = new TextView(context) { Visibility = ViewStates.Gone };
            labelView = new TextView(context) { Visibility = ViewStates.Gone };

            texts.AddView(titleView);
            texts.AddView(subtitleView);
            AddView(MainIcon);
            // Width 0 with weight 1 gives the text column all the space left after the icon, label
            // and badge, which pushes those last two to the row's end.
            AddView(texts, new LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f));
            AddView(labelView);
            AddView(badgeView);
        }
    }
}
