namespace Shire.Android.Util
{
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Graphics;
    using Akavache;
    using fenreVio.Api;
    using fenreVio.Api.Util;
    using fenreVio.Logger;
    using MvvmCross.Platform;
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Static helpers for loading, downsampling, scaling and caching bitmaps. Decoding runs in two
    /// passes: first bounds only, then pixels with a sample size.
    /// </summary>
    public static class ImageUtil
    {
        #region Constants

        private const string Tag = "Images";

        #endregion

        /// <summary>
        /// Tries to find an Android drawable resource from supplied name
        /// </summary>
        /// <returns>The image resource from name or 0 if it doesn't exist.</returns>
        /// <param name="context">The Android context, eg. Application</param>
        /// <param name="imageName">Image name.</param>
        public static int GetImageResourceFromName(Context context, string imageName)
        {
            if (imageName == null)
            {
                return 0;
            }

            var appPackageName = context.PackageName;

            // The name is lower-cased because drawable resource names are lower case.
            // GetIdentifier returns 0 when no drawable has that name.
            return context.Resources.GetIdentifier(imageName.ToLower(), "drawable", appPackageName);
        }

        /// <summary>
        /// Convert a bitmap to byte array. Don't know why Android makes this so difficult
        /// </summary>
        /// <param name="bm">Bitmap to convert</param>
        /// <returns>Byte array</returns>
        public static byte[] BitmapToBytesArr(Bitmap bm)
        {
            using (var stream = new MemoryStream())
            {
                // PNG is lossless, so the quality argument of 0 is ignored and no detail is lost.
                bm.Compress(Bitmap.CompressFormat.Png, 0, stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Load an Android drawable as a byte array
        /// </summary>
        /// <returns>Byte array of drawable</returns>
        /// <param name="resources">Resources stream, eg. from Application.Resources.</param>
        /// <param name="drawable">Drawable ID, eg. from Resource.Drawable</param>
        public static byte[] DrawableToBytesArr(Resources resources, int drawable)
        {
            return BitmapToBytesArr(BitmapFactory.DecodeResource(resources, drawable));
        }

        public static async Task<Bitmap> DownloadImage(string url, int reqWidth, int reqHeight)
        {
            byte[] bytes = await DownloadImageBytes(url, reqWidth, reqHeight);
            if (bytes == null || bytes.Length == 0)
            {
                Log.Trace(Tag, @"Null or empty byte array in download image");
                return null;
            }

            try
            {
                return await BitmapFactory.DecodeByteArrayAsync(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, @"Exception decoding downloaded image", ex);
                return null;
            }
        }

        /// <summary>
        /// Throws ArgumentException for a relative or malformed uri. Cached bytes are stored under
        /// the URL plus the requested size, so each size of the same image is cached separately for
        /// 90 days.
        /// </summary>
        private static async Task<byte[]> DownloadImageBytes(string uri, int reqWidth, int reqHeight)
        {
            Uri imageUri;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out imageUri))
            {
                throw new ArgumentException("Invalid Uri.", nameof(uri));
            }

            IBlobCacheService blobCacheService = Mvx.Resolve<IBlobCacheService>();
            var cache = blobCacheService.LocalMachine;

            HttpClient client = Mvx.Resolve<IFenrevioApiService>().Client;

            var keyExpires = DateTimeOffset.Now.AddDays(90);
            var key = imageUri.AbsoluteUri;
            // This removes any entry stored under the bare URL only. The sized key read below is
            // left alone.
            await cache.InvalidateObject<byte[]>(key);
            var fetchKey = $"{key}_{reqWidth}x{reqHeight}";
            return await cache.GetOrFetchObject<byte[]>(fetchKey, () => Fetch(client, imageUri.AbsoluteUri, reqWidth, reqHeight), keyExpires);
        }

        private static async Task<byte[]> Fetch(HttpClient client, string url, int reqWidth, int reqHeight)
        {
            var bytes = await client.GetByteArrayAsync(url);

            // The aspect ratio is kept, so the cached image matches the requested size along one
            // side only.
            Bitmap decodedImage = await ScaleByteArray(bytes, reqWidth, reqHeight, true);
            if (decodedImage == null)
            {
                throw new InvalidDataException("Downloaded bytes are not a decodable image.");
            }

            using (MemoryStream ms = new MemoryStream())
            {
                decodedImage.Compress(Bitmap.CompressFormat.Png, 0, ms);
                bytes = ms.ToArray();
            }

            // Recycle frees the native pixel memory now, because the PNG bytes are already copied
            // out.
            decodedImage.Recycle();
            decodedImage = null;

            return bytes;
        }

        /// <summary>
        /// Scales an array of bytes so it has the supplied width and height
        /// </summary>
        /// <param name="bytes">A byte array that must hold a png or jpeg image</param>
        /// <param name="reqWidth">The width to scale to</param>
        /// <param name="reqHeight">The height to scale to</param>
        /// <returns>Bitmap of loaded img scaled to required width and height</returns>
        public static async Task<Bitmap> ScaleByteArray(byte[] bytes, int reqWidth, int reqHeight, bool maintainAspectRatio = false)
        {
            // When the bytes cannot be decoded, the bounds come back as 0, and keeping the aspect
            // ratio then divides by zero.
            BitmapFactory.Options options = await GetBitmapOptionsOfByteArray(bytes);

            if (maintainAspectRatio)
            {
                var origHeight = options.OutHeight;
                var origWidth = options.OutWidth;

                // The larger requested side sets the scale. Example: a 400x300 request on an
                // 800x800 source gives a factor of 0.5 and a 400x400 result.
                double scaleFactor = reqWidth > reqHeight ? (double)reqWidth / origWidth : (double)reqHeight / origHeight;

                reqWidth = (int)Math.Round(scaleFactor * origWidth);
                reqHeight = (int)Math.Round(scaleFactor * origHeight);
            }

            UpdateBitmapOptions(options, reqWidth, reqHeight);

            if (bytes == null || bytes.Length == 0)
            {
                Log.Trace(Tag, @"Null or empty byte array scaling");
                return null;
            }

            try
            {
                // Decoding uses the sample size for a coarse reduction, and CreateScaledBitmap
                // below gives the exact size.
                var decodedImage = await BitmapFactory.DecodeByteArrayAsync(bytes, 0, bytes.Length, options);
                if (decodedImage == null)
                {
                    Log.Error(Tag, $"ScaleByteArray DecodeByteArray failed, 1st 32 bytes='{new string(bytes.Take(32).Select(b => (char)b).ToArray())}'");
                    return null;
                }

                var scaledImage = Bitmap.CreateScaledBitmap(decodedImage, reqWidth, reqHeight, true);
                // CreateScaledBitmap can return the same instance when the size already matches,
                // so it is recycled only when a copy was made.
                if (!ReferenceEquals(decodedImage, scaledImage))
                {
                    decodedImage.Recycle();
                }

                return scaledImage;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, @"Exception scaling byte array", ex);
                return null;
            }
        }

        /// <summary>
        /// Scales so both sides cover the request, then crops from the top-left corner to reqWidth x
        /// reqHeight. The crop throws if a scaled side comes out smaller than requested, and the
        /// catch then returns null.
        /// </summary>
        public static async Task<Bitmap> ScaleByteArrayWithCrop(byte[] bytes, int reqWidth, int reqHeight)
        {
            BitmapFactory.Options options = await GetBitmapOptionsOfByteArray(bytes);
            var origWidth = options.OutWidth;
            var origHeight = options.OutHeight;

            double scaleFactor = Math.Max((double)reqWidth / origWidth, (double)reqHeight / origHeight);

            int scaledWidth = (int)Math.Round(scaleFactor * origWidth);
            int scaledHeight = (int)Math.Round(scaleFactor * origHeight);

            UpdateBitmapOptions(options, scaledWidth, scaledHeight);

            if (bytes == null || bytes.Length == 0)
            {
                Log.Trace(Tag, @"Null or empty byte array scaling and cropping");
                return null;
            }

            try
            {
                var decodedImage = await BitmapFactory.DecodeByteArrayAsync(bytes, 0, bytes.Length, options);

                var scaledImage = Bitmap.CreateScaledBitmap(decodedImage, scaledWidth, scaledHeight, true);
                if (!ReferenceEquals(decodedImage, scaledImage))
                {
                    decodedImage.Recycle();
                }

                // Example: a 200x100 request on a 400x400 source scales to 200x200 and then keeps
                // the top 200x100.
                var croppedImage = Bitmap.CreateBitmap(scaledImage, 0, 0, reqWidth, reqHeight);
                if (!ReferenceEquals(scaledImage, croppedImage))
                {
                    scaledImage.Recycle();
                }

                return croppedImage;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, @"Exception decoding downloaded image", ex);
                return null;
            }
        }

        public static async Task<Bitmap> ScaleResource(Resources res, int resourceId, int reqWidth, int reqHeight)
        {
            BitmapFactory.Options options = await GetBitmapOptionsOfResource(res, resourceId);

            UpdateBitmapOptions(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            var bitmap = await BitmapFactory.DecodeResourceAsync(res, resourceId, options);

            return bitmap;
        }

        private static void UpdateBitmapOptions(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Calculate inSampleSize
            options.InSampleSize = CalculateInSampleSize(options.OutWidth, options.OutHeight, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            // Rgb565 uses 2 bytes per pixel instead of 4 but drops alpha, so transparent areas
            // lose their transparency.
            options.InPreferredConfig = Bitmap.Config.Rgb565; // Using less memory at the expense of expressiveness
        }

        /// <summary>
        /// Returns a power of two. It doubles only while half of both sides, divided by the current
        /// size, still exceeds the request. Example: 4000x3000 to 500x500 gives 4.
        /// </summary>
        private static int CalculateInSampleSize(int origWidth, int origHeight, int reqWidth, int reqHeight)
        {
            double inSampleSize = 1;
            if (origHeight > reqHeight || origWidth > reqWidth)
            {
                // Calculate ratios of height and width to requested height and width
                int heightRatio = origHeight / 2;
                int widthRatio = origWidth / 2;

                // Choose the smallest ratio as inSampleSize value, this will guarantee
                // a final image with both dimensions larger than or equal to the
                // requested height and width.
                while (heightRatio / inSampleSize > reqHeight && widthRatio / inSampleSize > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }

        private static async Task<BitmapFactory.Options> GetBitmapOptionsOfResource(Resources res, int resourceId)
        {
            // First decode with inJustDecodeBounds=true to check dimensions
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            // With InJustDecodeBounds set, only OutWidth and OutHeight are filled and no bitmap is
            // allocated.
            await BitmapFactory.DecodeResourceAsync(res, resourceId, options);

            return options;
        }

        private static async Task<BitmapFactory.Options> GetBitmapOptionsOfByteArray(byte[] bytes)
        {
            // First decode with inJustDecodeBounds=true to check dimensions
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            if (bytes == null || bytes.Length == 0)
            {
                Log.Trace(Tag, @"Null or empty byte array getting bitmap options");
                return options;
            }

            try
            {
                await BitmapFactory.DecodeByteArrayAsync(bytes, 0, bytes.Length, options);
            }
            catch (Exception ex)
            {
                // After a failed decode the options are still returned, with zero or incomplete
                // bounds.
                Log.Error(Tag, @"Exception getting bitmap options", ex);
            }

            return options;
        }
    }
}
