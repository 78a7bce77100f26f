/*
 * Builds a vertical button in code: an ImageView whose background is a GradientDrawable, above a
 * TextView. ButtonColor fills that drawable and IconTint recolours the image. Both values are
 * stored in fields, so their getters return them even when the child views do not exist.
 */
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
    /// A round action button of the in-workout pause screen (pause, resume, finish, end): a filled circle holding
    /// its icon, with the button's text below. The views set the circle's colour, the icon's tint and the text.
    /// </summary>
    [Register("wolf.android.controls.InWorkoutCircleActionButton")]
    public class InWorkoutCircleActionButton : LinearLayout
    {
        private ImageView icon;
        private TextView label;
        private GradientDrawable circle;
        private Color buttonColor;
        private Color iconTint;

        public InWorkoutCircleActionButton(Context context) : base(context)
        {
            Initialize(context);
        }

        public InWorkoutCircleActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// When the button is created from a Java peer, Initialize does not run and no children
        /// exist. The null checks in the properties cover this case.
        /// </summary>
        protected InWorkoutCircleActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string ButtonText
        {
            get => label?.Text;
            set
            {
                if (label != null)
                    label.Text = value;
            }
        }

        public Color ButtonColor
        {
            get => buttonColor;
            set
            {
                buttonColor = value;
                circle?.SetColor(value);
            }
        }

        public Color IconTint
        {
            get => iconTint;
            set
            {
                iconTint = value;
                // SrcIn keeps the icon's alpha, which is its shape, and replaces its colours with
                // the tint.
                icon?.SetColorFilter(value, PorterDuff.Mode.SrcIn);
            }
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            // The whole layout takes the tap, including both the icon and the text.
            Clickable = true;
            circle = new GradientDrawable();
            // The drawable is the icon view's background, so the image draws on top of the fill.
            icon = new ImageView(context) { Background = circle };
            label = new TextView(context);
            AddView(icon);
            AddView(label);
        }
    }
}
