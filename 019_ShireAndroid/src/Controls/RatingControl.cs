/*
 * A labelled rating row that inflates a layout holding a label and a container, then builds the
 * RatingBar in code from XML attributes. When attributes are present, Init styles the label,
 * creates the bar with the referenced style and places it before or after the label. It then
 * applies background and padding to the container. Constructors without attributes, and the
 * Java-handle constructor, never create the bar, so RatingBar stays null there.
 */
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using fenreVio.Logger;

using SplatColor = Splat.SplatColor;

namespace Shire.Android.Controls
{
    public class RatingControl : LinearLayout
    {
        FenrevioTextView ratingLabel;
        RatingBar ratingBar;
        LinearLayout layout;

        /// <summary>
        /// An overriding layout must contain workout_rating_label and rating_layout, which the
        /// attribute setup uses without null checks.
        /// </summary>
        protected virtual int LayoutResource => Resource.Layout.RatingControl;

        public RatingBar RatingBar => ratingBar;
        public FenrevioTextView RatingLabel => ratingLabel;

        public RatingControl(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RatingControl(Context context) : base(context)
        {
            Init(context);
        }

        public RatingControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public RatingControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs, defStyleAttr);
        }

        void Init(Context context, IAttributeSet attrs = null, int? defaultStyle = null)
        {
            var view =
                global::Android.Views.LayoutInflater.FromContext(base.Context).Inflate(LayoutResource, this, true);
            ratingLabel = view.FindViewById<FenrevioTextView>(Resource.Id.workout_rating_label);
            layout = view.FindViewById<LinearLayout>(Resource.Id.rating_layout);

            if (context != null && attrs != null)
            {
                // The array is recycled only after all three steps have read from it; it must not
                // be read after Recycle.
                TypedArray attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.RatingControl);
                SetLabelAttributes(attributes);
                CreateAndSetRatingBarStyles(context, attrs, attributes);
                SetLayoutAttributes(attributes);
                attributes.Recycle();
            }
        }

        void SetLabelAttributes(TypedArray attributes)
        {
            Typeface typeface = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.ProximaRegular);
            // The attribute's integer is cast to the typeface enum; when absent, it reads 0.
            FenrevioTypeface.Type font = (FenrevioTypeface.Type)attributes.GetInt(Resource.Styleable.RatingControl_typeface, 0);
            typeface = font.GetTypeface();
            ratingLabel.SetTypeface(typeface, TypefaceStyle.Normal);

            // Color and size fall back to app resources when their attributes are absent.
            global::Android.Graphics.Color textColor = attributes.GetColor(
                Resource.Styleable.RatingControl_android_textColor,
                base.Context.GetColorCompat(Resource.Color.rating_container_text_color));
            ratingLabel.SetTextColor(textColor);

            // The default is the pixel size of the dimension resource, used when the attribute is
            // missing.
            int textSize = attributes.GetDimensionPixelSize(Resource.Styleable.RatingControl_android_textSize, base.Context.Resources.GetDimensionPixelSize(Resource.Dimension.rating_container_text_size));
            ratingLabel.SetTextSize(ComplexUnitType.Px, textSize);
        }

        void CreateAndSetRatingBarStyles(Context context, IAttributeSet attrs, TypedArray attributes)
        {
            int ratingBarRef = attributes.GetResourceId(Resource.Styleable.RatingControl_ratingBarCustomStyle, 0);
            // Creates the bar with ratingBarCustomStyle's resource as its style or, when that is
            // missing, with the theme's small bar style.
            ratingBar = new RatingBar(context, attrs, ratingBarRef == 0 ? Resource.Attribute.ratingBarStyleSmall : 0, ratingBarRef);

            // GetDimension returns pixels as a float, and the cast truncates, so 12.7 becomes 12.
            int ratingBarMarginStart = (int)attributes.GetDimension(Resource.Styleable.RatingControl_ratingBarMarginStart, 0);
            LinearLayout.LayoutParams layoutParams = new LayoutParams(ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent)
            {
                MarginStart = ratingBarMarginStart,
                Gravity = GravityFlags.CenterVertical
            };
            ratingBar.LayoutParameters = layoutParams;

            bool barLeftOfLabel =
                attributes.GetBoolean(Resource.Styleable.RatingControl_barLeftOfLabel, false);
            // True inserts the bar as the container's first child; otherwise it is appended after
            // the label.
            if (barLeftOfLabel)
            {
                layout.AddView(ratingBar, 0);
            }
            else
            {
                layout.AddView(ratingBar);
            }
        }

        void SetLayoutAttributes(TypedArray attributes)
        {
            Drawable containerBackground = attributes.GetDrawable(Resource.Styleable.RatingControl_containerBackground);
            if (containerBackground != null)
            {
                // The background is applied whenever one is given, independent of the padding
                // check below.
                layout.Background = containerBackground;
            }

            int containerPadding = (int)attributes.GetDimension(Resource.Styleable.RatingControl_containerPadding, 0);
            // Padding is applied only when the container's layout params are LinearLayout params,
            // meaning its parent is a LinearLayout; the same value goes on all four sides.
            if (!(layout.LayoutParameters is LayoutParams layoutParams))
            {
                return;
            }

            layout.SetPadding(containerPadding, containerPadding, containerPadding, containerPadding);
        }
    }
}
