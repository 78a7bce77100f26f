using System;
using Android.Content;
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
            AddView(NavigationButton);
            AddView(label);
        }
    }
}
