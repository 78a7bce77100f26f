// Stands in for Splat.Drawing's Android bitmap extension: a bitmap as an Android drawable. There is no image
// decoder here, so the drawable holds no pixels.
namespace Splat
{
    public static class BitmapMixins
    {
        public static Android.Graphics.Drawables.Drawable ToNative(this IBitmap bitmap)
            => bitmap == null ? null : new Android.Graphics.Drawables.BitmapDrawable((Android.Graphics.Bitmap)null);
    }
}
