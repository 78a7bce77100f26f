/*
 * Produces and caches one avatar bitmap per user key. GenerateUserAvatarForUser fills
 * AvatarDictionary under a one-slot semaphore and stops at the first case that applies. These are,
 * in order: an already cached entry, a default resource image for a null user, a generated
 * initials image when there is no image URL, or a downloaded image through BlobCacheService. A
 * download that yields null also gets a generated image. UserAvatarImageForUser runs that step and
 * then reads the dictionary.
 */
using Wolf.Core.Util;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Splat;
using System.Threading;
using Android.Graphics;
using System.IO;
using Shire.Android;
using System.Collections.Generic;
using fenreVio.Api.Util;

namespace Wolf.Android.Util
{
    public class UserAvatarImageFactory :
        BaseUserAvatarImageFactory,
        IUserAvatarImage
    {
        /// <summary>
        /// Allows one generation at a time, so two calls for the same key cannot both add it, which
        /// would make Dictionary.Add throw.
        /// </summary>
        readonly SemaphoreSlim creatingUserImage = new SemaphoreSlim(1, 1);

        public UserAvatarImageFactory(IBlobCacheService cacheService) : base()
        {
            BlobCacheService = cacheService;
            AvatarDictionary = new Dictionary<string, IBitmap>();
        }

        /// <summary>
        /// Public and settable; code that writes it directly does not go through the semaphore.
        /// </summary>
        public Dictionary<string, IBitmap> AvatarDictionary { get; set; }

        public async Task<IBitmap> UserAvatarImageForUser(User user)
        {
            await GenerateUserAvatarForUser(user);
            var key = GetKeyForUser(user);
            // Read after the semaphore is released, relying on GenerateUserAvatarForUser having
            // added this key.
            return AvatarDictionary[key];
        }

        public async Task GenerateUserAvatarForUser(User user)
        {
            await creatingUserImage.WaitAsync();
            try
            {
                var key = GetKeyForUser(user);
                if (AvatarDictionary.ContainsKey(key))
                {
                    return;
                }
                if (user == null)
                {
                    // A null user gets the "icn_user" resource image, cached under whatever key
                    // GetKeyForUser returns for null.
                    var defaultImage = await BitmapLoader.Current.LoadFromResource(
                                           "icn_user", null, null);
                    AvatarDictionary.Add(key, defaultImage);
                    return;
                }
                if (string.IsNullOrWhiteSpace(user.ImageUrl))
                {
                    //create the image
                    var generatedAvatar = await CreateGeneratedAvatar(user);
                    AvatarDictionary.Add(key, generatedAvatar);
                    return;
                }

                var image = await user.GetImage(BlobCacheService);
                if (image == null)
                {
                    var generatedAvatar = await CreateGeneratedAvatar(user);
                    AvatarDictionary.Add(key, generatedAvatar);
                    return;
                }
                AvatarDictionary.Add(key, image);
            }
            finally
            {
                creatingUserImage.Release();
            }
        }

        async Task<IBitmap> CreateGeneratedAvatar(User user)
        {
            var initials = GetInitialsForUser(user);
            var color = GetBGColorForUser(user).ToNative();
            var paint = new Paint
            {
                Color = color,
                AntiAlias = true
            };
            paint.SetStyle(Paint.Style.Fill);

            Bitmap image = Bitmap.CreateBitmap(ImageSize, ImageSize, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(image);

            //use bounds instead of size so the bounds can be set independently of the image.
            RectF rect = new RectF(0, 0, ImageSize, ImageSize);
            // Fills the whole ImageSize square with the user's background color, using 6-pixel
            // corner radii.
            canvas.DrawRoundRect(rect, 6, 6, paint);

            //only add the text if there are actual initials
            if (!string.IsNullOrWhiteSpace(initials))
            {
                var textPaint = new Paint();
                textPaint.Color = FontColor.ToNative();
                textPaint.SetStyle(Paint.Style.Fill);
                textPaint.TextSize = FontSize;
                textPaint.AntiAlias = true;
                textPaint.SetTypeface(FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.WolfNumeric));

                var textWidth = textPaint.MeasureText(initials); // this is to help align the string more directly in the center. ANDROID!
                // Centers the text horizontally by subtracting half its measured width. The
                // baseline sits TextSize/3 below the center to roughly center the glyphs
                // vertically.
                canvas.DrawText(initials, (ImageSize / 2) - (textWidth / 2), (ImageSize / 2) + (textPaint.TextSize / 3), textPaint);
            }

            var ms = new MemoryStream();
            // Encodes to PNG and reloads through BitmapLoader, so callers get an IBitmap rather
            // than the native Bitmap.
            image.Compress(Bitmap.CompressFormat.Png, 100, ms);

            //reset the position in the stream
            ms.Seek(0, SeekOrigin.Begin);

            var generatedImage = await BitmapLoader.Current.Load(ms, null, null);
            return generatedImage;
        }

        #region IUserAvatarImage implementation

        /// <summary>
        /// Explicit interface implementation that reads and writes the base class BlobCacheService
        /// property.
        /// </summary>
        IBlobCacheService IUserAvatarImage.BlobCacheService
        {
            get { return BlobCacheService; }
            set { BlobCacheService = value; }
        }
        #endregion
    }
}
