/*
 * Bitmap helpers: a two-pass decode that subsamples a resource to roughly the requested size,
 * cleanup for image views, and a bordered rounded label shape.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;

namespace Wolf.Android.Util
{
    public static class ImageUtil
    {
        public static Bitmap CreateBitmap(Context context, int width, int height, int resId, double scalingFactor = 1.0)
        {
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // The first pass reads only the image dimensions into OutWidth and OutHeight, without
            // allocating pixels.
            BitmapFactory.DecodeResource(context.Resources, resId, options);

            // Adjust night mode image and background size on small screens
            options.InSampleSize = CalculateInSampleSize(
                options, (int)(width / scalingFactor), (int)(height / scalingFactor));
            options.InPreferQualityOverSpeed = false;
            options.OutHeight = height;
            options.OutWidth = width;

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            // The second pass decodes pixels using the computed sample size. A scalingFactor above
            // 1 shrinks the target: width 800 with factor 2.0 is compared as 400, which can allow
            // a larger sample size.
            return BitmapFactory.DecodeResource(context.Resources, resId, options);
        }

        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            var height = options.OutHeight;
            var width = options.OutWidth;
            var inSampleSize = 1;

            // Returns 1 when the image already fits the request. Example: a 4000x3000 image with a
            // 1000x750 request gives halves of 2000 and 1500. At 1, 1500 > 750 and 2000 > 1000, so
            // the size doubles to 2. Then 750 > 750 fails, so 2 is returned and the image decodes
            // at 2000x1500.
            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// Always returns null so callers can clear their reference in the same statement. Only a
        /// BitmapDrawable's bitmap is recycled, and any exception during cleanup is swallowed.
        /// </summary>
        public static ImageView CleanUpBitmapImageView(this ImageView imageView)
        {
            if (imageView == null)
            {
                return null;
            }

            try
            {
                var drawable = imageView.Drawable as BitmapDrawable;
                drawable?.Bitmap?.Recycle();
                imageView.SetImageBitmap(null);
                imageView.Dispose();
            }
            catch
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Builds a rounded rectangle with a solid fill and a stroke border of the given width and
        /// color.
        /// </summary>
        public static GradientDrawable FeedFmNewLabelBorder(Color backgroundColor, Color borderColor, int borderRadius, int borderWidth)
        {
            var shape = new GradientDrawable();
            shape.SetColor(backgroundColor);
            shape.SetCornerRadius(borderRadius);
            shape.SetStroke(borderWidth, borderColor);

            return shape;
        }
    }
}
