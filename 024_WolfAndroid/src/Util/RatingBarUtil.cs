/*
 * Colors the stars of a RatingBar by tinting the layers of its progress drawable.
 */
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;

namespace Wolf.Android.Util
{
    public static class RatingBarUtil
    {
        static void SetRatingStarColor(Drawable drawable, Color color)
        {
            // Before Lollipop a SrcIn color filter is used; later versions use DrawableCompat
            // tinting.
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
            {
                drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
            }
            else
            {
                AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTint(drawable, color);
            }
        }

        public static void SetRatingBarColors(this RatingBar ratingBar, Color filledColor, Color emptyColor)
        {
            // The cast throws if the progress drawable is not a LayerDrawable. Layer 2 is treated
            // as the filled stars, and layers 0 and 1 as empty.
            var stars = (LayerDrawable)ratingBar.ProgressDrawable;
            SetRatingStarColor(stars.GetDrawable(2), filledColor);
            SetRatingStarColor(stars.GetDrawable(1), emptyColor);
            SetRatingStarColor(stars.GetDrawable(0), emptyColor);
        }
    }
}
