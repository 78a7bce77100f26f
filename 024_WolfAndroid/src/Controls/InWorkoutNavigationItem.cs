using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// An in-workout navigation button (a round icon button) with its label below. Exists hides the whole item when
    /// the workout has no such page; enabled and selected reach the button.
    /// </summary>
    [Register("wolf.android.controls.InWorkoutNavigationItem")]
    public class InWorkoutNavigationItem : LinearLayout
    {
        private TextView label;
        private float disabledAlpha = 1f;

        public InWorkoutNavigationItem(Context context) : base(context)
        {
            Initialize(context);
        }

        public InWorkoutNavigationItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected InWorkoutNavigationItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FabNavCircleButton NavigationButton { get; private set; }

        public string NavigationLabelText
        {
            get => label?.Text;
            set
            {
                if (label != null)
                    label.Text = value;
            }
        }

        /// <summary>The second line under the label (e.g. why closed captions are unavailable).</summary>
        public TextView NavigationSecondaryLabel { get; private set; }

        public void SetPrimaryTextColor(Color color) => label?.SetTextColor(color);

        public void SetSecondaryTextColor(Color color) => NavigationSecondaryLabel?.SetTextColor(color);

        /// <summary>The item's alpha while it is disabled.</summary>
        public void SetDisabledAlpha(float alpha)
        {
            disabledAlpha = alpha;
            Alpha = Enabled ? 1f : alpha;
        }

        /// <summary>The button's icons: pressed and selected show the selected one.</summary>
        public void SetStateIcons(int unselectedIcon, int selectedIcon)
        {
            var stateList = new StateListDrawable();
            stateList.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, Context.Resources.GetDrawable(selectedIcon));
            stateList.AddState(new[] { global::Android.Resource.Attribute.StateSelected }, Context.Resources.GetDrawable(selectedIcon));
            stateList.AddState(new int[] { }, Context.Resources.GetDrawable(unselectedIcon));
            NavigationButton?.SetImageDrawable(stateList);
        }

        public bool Exists
        {
            get => Visibility != ViewStates.Gone;
            set => Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                Alpha = value ? 1f : disabledAlpha;
                if (NavigationButton != null)
                    NavigationButton.Enabled = value;
            }
        }

        public override bool Selected
        {
            get => base.Selected;
            set
            {
                base.Selected = value;
                if (NavigationButton != null)
                    NavigationButton.Selected = value;
            }
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            NavigationButton = new FabNavCircleButton(context);
            label = new TextView(context);
            NavigationSecondaryLabel = new TextView(context) { Visibility = ViewStates.Gone };
            AddView(NavigationButton);
            AddView(label);
            AddView(NavigationSecondaryLabel);
            Click += (sender, e) => NavigationButton.PerformClick(); // a tap on the item (its label too) is its button's
        }
    }
}
