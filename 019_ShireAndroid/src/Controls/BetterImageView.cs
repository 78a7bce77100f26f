/*
 * An ImageView that shows a picture from one of several sources: a URL, raw bytes, a resource id,
 * a supplied Bitmap, or a default resource read from XML attributes. Each is scaled to the view's
 * measured size. Setters record the source and call CheckPendingImages, which runs SetPendingImage
 * on a background task. That task picks the highest-priority source present, loads and optionally
 * masks the bitmap, then posts ApplyBitmap to the UI thread. URL and byte loads each get a fresh
 * CancellationTokenSource, so a newer load makes an older result be dropped before it is shown.
 * Source changes during the fade-in animation are deferred until AnimationEnd, and
 * AlphaSatColorMatrixEvaluator builds that animation's color matrix per frame.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Widget;
using Shire.Android.Util;
using static Android.Graphics.ColorMatrix;
using View = Android.Views.View;

namespace Shire.Android.Controls
{
    /// <summary>
    /// Nothing is drawn until ApplyBitmap has shown a bitmap, so a pending load leaves the view
    /// blank rather than showing a stale drawable.
    /// </summary>
    public class BetterImageView : ImageView
    {
        const string Tag = "BetterImageView";

        string _imageUrl;

        byte[] _byteArray;

        Bitmap _bitmap;

        Color _tintColor;

        /// <summary>
        /// Set by source setters while the animator runs; AnimationEnd clears it and triggers one
        /// reload with whatever sources are then set.
        /// </summary>
        bool sourceWasUpdatedDuringAnimation;
        bool showLoadingAnimation;
        bool cropByteArray;

        /// <summary>
        /// Becomes true after base.Dispose; the load path, ApplyBitmap and the animator callbacks
        /// check it so they stop touching the view once it is disposed.
        /// </summary>
        bool disposing;
        /// <summary>
        /// True after ApplyBitmap, false after ClearImage; a default-resource bitmap is never
        /// applied while it is true.
        /// </summary>
        bool hasImage;

        ObjectAnimator animator;

        /// <summary>
        /// Token of the newest URL or byte load; cancelling it marks that load's bitmap to be
        /// recycled instead of shown.
        /// </summary>
        CancellationTokenSource cancellationSource;

        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                // When the current URL is null, `null ?? false` lets any value through, so
                // assigning null again still reaches ClearImage.
                if (_imageUrl?.Equals(value) ?? false)
                {
                    return;
                }

                _imageUrl = value;

                // Cancelling here makes an in-flight load for the old URL get dropped in
                // SetPendingImage's posted callback.
                if (cancellationSource != null)
                {
                    cancellationSource.Cancel();
                    cancellationSource = null;
                }

                if (string.IsNullOrWhiteSpace(_imageUrl))
                {
                    ClearImage();
                    return;
                }

                // The reload is deferred; AnimationEnd sees the flag and calls CheckPendingImages.
                if (animator?.IsRunning ?? false)
                {
                    sourceWasUpdatedDuringAnimation = true;
                    return;
                }

                CheckPendingImages();
            }
        }

        public byte[] ByteArray
        {
            get
            {
                return _byteArray;
            }
            set
            {
                // CheckPendingImages runs after every assignment, including equal, empty or
                // mid-animation ones; SetPendingImage then chooses among whatever sources are set.
                SetByteArray(value);
                CheckPendingImages();
            }
        }

        /// <summary>
        /// Filled from the defaultResource attribute and used only when no other source is set; any
        /// successful load of another source resets it to none.
        /// </summary>
        int defaultResourceId = Resource.Id.none;
        int _resourceId = Resource.Id.none;
        public int ResourceId
        {
            get
            {
                return _resourceId;
            }
            set
            {
                if (_resourceId == value)
                {
                    return;
                }

                _resourceId = value;

                // Values of zero or less, or none, clear the shown image but leave the other
                // source fields as they are.
                if (_resourceId <= 0 || _resourceId == Resource.Id.none)
                {
                    ClearImage();
                    return;
                }

                // The URL has top priority in SetPendingImage, so it must be cleared or the old
                // URL would be loaded instead of this resource.
                _imageUrl = null;

                if (animator?.IsRunning ?? false)
                {
                    sourceWasUpdatedDuringAnimation = true;
                    return;
                }

                CheckPendingImages();
            }
        }

        int _errorResourceId = Resource.Id.none;
        /// <summary>
        /// Used only when a load throws; changing it never starts a reload.
        /// </summary>
        public int ErrorResourceId
        {
            get
            {
                return _errorResourceId;
            }
            set
            {
                if (_errorResourceId == value)
                {
                    return;
                }

                _errorResourceId = value;
            }
        }

        /// <summary>
        /// SetPendingImage takes this bitmap and resets the field to null, so after it is applied
        /// the getter returns null. It is chosen only when no URL, bytes or resource id are set.
        /// </summary>
        public Bitmap ImageBitmap
        {
            get
            {
                return _bitmap;
            }
            set
            {
                if (_bitmap == value)
                {
                    return;
                }

                _bitmap = value;

                if (_bitmap == null)
                {
                    ClearImage();
                    return;
                }

                _imageUrl = null;

                if (animator?.IsRunning ?? false)
                {
                    sourceWasUpdatedDuringAnimation = true;
                    return;
                }

                CheckPendingImages();
            }
        }

        /// <summary>
        /// Runs on the background task after loading and before posting; skipped when the load's
        /// token is already cancelled.
        /// </summary>
        public Func<Bitmap, Task<Bitmap>> Mask { get; set; }

        public Color TintColor
        {
            get
            {
                return _tintColor;
            }
            set
            {
                _tintColor = value;
                SetColorFilter(_tintColor, PorterDuff.Mode.SrcIn);
            }
        }

        /// <summary>
        /// This constructor skips Init, so XML attributes are not read and no load is started.
        /// </summary>
        public BetterImageView(IntPtr ptr, global::Android.Runtime.JniHandleOwnership transfer) : base(ptr, transfer) { }

        public BetterImageView(Context context) : base(context)
        {
            Init(context, null);
        }

        public BetterImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public BetterImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs);
        }

        void Init(Context context, IAttributeSet attrs)
        {
            // attrs is null when built from code; the defaults given below then apply.
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.BetterImageView);

            showLoadingAnimation = a.GetBoolean(Resource.Styleable.BetterImageView_showLoadingAnimation, false);
            defaultResourceId = a.GetResourceId(Resource.Styleable.BetterImageView_defaultResource, Resource.Id.none);
            cropByteArray = a.GetBoolean(Resource.Styleable.BetterImageView_cropByteArray, false);

            a.Recycle();

            // Measured size is still zero here, so this run loads nothing; OnSizeChanged starts
            // the real load.
            CheckPendingImages();
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (!hasImage)
            {
                return;
            }

            base.OnDraw(canvas);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Loads need MeasuredWidth and MeasuredHeight, so a size change reloads at the new
            // size from the sources still set.
            CheckPendingImages();
        }

        /// <summary>
        /// The handler runs only after the bitmap has been applied, dropped or skipped, because
        /// CompletelySetPendingImage waits for the TaskCompletionSource.
        /// </summary>
        public async Task SetBytesAndAnimate(byte[] bytes, Action animationHandler)
        {
            SetByteArray(bytes);
            await CompletelySetPendingImage();
            animationHandler?.Invoke();
        }

        void SetByteArray(byte[] bytes)
        {
            // Equal contents return early; null always proceeds so it can clear the image.
            if (bytes != null && _byteArray?.SequenceEqual(bytes) == true)
            {
                return;
            }

            _byteArray = bytes;

            if (_byteArray == null || _byteArray.Length == 0)
            {
                ClearImage();
                return;
            }

            _imageUrl = null;

            // Only the flag is set here, but the ByteArray setter still calls CheckPendingImages
            // afterwards.
            if (animator?.IsRunning ?? false)
            {
                sourceWasUpdatedDuringAnimation = true;
                return;
            }
        }

        void CheckPendingImages()
        {
            // Fire-and-forget: SetPendingImage catches its own exceptions, and no caller waits on
            // this.
            Task.Run(() => SetPendingImage());
        }

        /// <summary>
        /// Awaiting Task.Run alone would return once the work is posted; the TaskCompletionSource
        /// completes only when the posted ApplyBitmap or drop has run.
        /// </summary>
        async Task CompletelySetPendingImage()
        {
            var tcs = new TaskCompletionSource<object>();

            await Task.Run(() => SetPendingImage(tcs));

            await tcs.Task;
        }

        /// <summary>
        /// Priority is URL, bytes, resource id, Bitmap, then default resource. For example, with
        /// both a URL and ResourceId set, the URL is downloaded and _resourceId is reset to none.
        /// </summary>
        async Task SetPendingImage(TaskCompletionSource<object> tcs = null)
        {
            try
            {
                if (disposing)
                {
                    tcs?.TrySetResult(null);
                    return;
                }

                Bitmap bitmap = null;
                bool fromDefaultResource = false;

                CancellationTokenSource imageSource = null;

                // At zero size no source is read or cleared, so bitmap stays null and a later
                // OnSizeChanged retries with the same sources.
                if (MeasuredWidth > 0 && MeasuredHeight > 0)
                {
                    if (!string.IsNullOrEmpty(ImageUrl))
                    {
                        // The previous load's token is cancelled before the new one replaces it,
                        // so only the newest URL or byte load can be shown.
                        cancellationSource?.Cancel();

                        imageSource = new CancellationTokenSource();
                        cancellationSource = imageSource;

                        bitmap = await ImageUtil.DownloadImage(ImageUrl, MeasuredWidth, MeasuredHeight);

                        // Lower-priority sources are reset so later reloads, such as after a
                        // resize, do not fall back to them.
                        _byteArray = null;
                        _resourceId = Resource.Id.none;
                        defaultResourceId = Resource.Id.none;
                    }
                    else if (ByteArray != null && ByteArray.Length > 0)
                    {
                        cancellationSource?.Cancel();

                        imageSource = new CancellationTokenSource();
                        cancellationSource = imageSource;

                        _imageUrl = null;

                        if (cropByteArray)
                        {
                            bitmap = await ImageUtil.ScaleByteArrayWithCrop(ByteArray, MeasuredWidth, MeasuredHeight);
                        }
                        else
                        {
                            bitmap = await ImageUtil.ScaleByteArray(ByteArray, MeasuredWidth, MeasuredHeight, true);
                        }

                        _resourceId = Resource.Id.none;
                        defaultResourceId = Resource.Id.none;
                    }
                    else if (ResourceId > 0 && ResourceId != Resource.Id.none)
                    {
                        bitmap = await ImageUtil.ScaleResource(Resources, ResourceId, MeasuredWidth, MeasuredHeight);

                        _byteArray = null;
                        _imageUrl = null;
                        defaultResourceId = Resource.Id.none;
                    }
                    else if (_bitmap != null)
                    {
                        // The field is emptied so the same bitmap is applied only once.
                        bitmap = _bitmap;

                        _bitmap = null;
                        _imageUrl = null;
                        _byteArray = null;
                        _resourceId = Resource.Id.none;
                        defaultResourceId = Resource.Id.none;
                    }
                    else if (defaultResourceId != Resource.Id.none)
                    {
                        bitmap = await ImageUtil.ScaleResource(Resources, defaultResourceId, MeasuredWidth, MeasuredHeight);
                        // Tells ApplyBitmap to skip this bitmap if another image is already
                        // showing.
                        fromDefaultResource = true;
                    }
                    else
                    {
                        Log.Error(Tag, "SetPendingImage no url, bytes, or resource specified.");
                    }

                    if (bitmap == null)
                    {
                        Log.Error(Tag, "SetPendingImage unable to make bitmap, content will not be set.");
                    }
                }

                // Checked again because the view may have been disposed during the awaited load.
                if (disposing)
                {
                    tcs?.TrySetResult(null);
                    return;
                }

                if (bitmap != null)
                {
                    // Resource, Bitmap and default loads have no token (imageSource is null), so
                    // they are always masked.
                    if (Mask != null && !(imageSource?.IsCancellationRequested ?? false))
                    {
                        bitmap = await Mask(bitmap);
                    }

                    // View updates must happen on the UI thread, so the apply or drop step is
                    // posted there.
                    Post(() =>
                    {
                        // Only URL and byte loads get a token, so only they are dropped here. The dropped
                        // bitmap is recycled because no drawable owns it yet.
                        if (imageSource?.IsCancellationRequested ?? false)
                        {
                            bitmap.Recycle();
                            tcs?.TrySetResult(null);
                            return;
                        }

                        ApplyBitmap(bitmap, fromDefaultResource, tcs);
                    });
                    return;
                }
            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                // TaskCanceledException is swallowed without this fallback; any other failure is
                // logged and the error resource is tried.
                Log.Error(Tag, "Failed to load image", ex);

                if (ex?.InnerException != null)
                {
                    Log.Error(Tag, "Failed to load image with InnerException", ex.InnerException);
                }

                try
                {
                    // The error image is applied as a normal image, so it replaces whatever is
                    // showing.
                    if (_errorResourceId > 0 && _errorResourceId != Resource.Id.none)
                    {
                        var errorImage = await ImageUtil.ScaleResource(Resources, _errorResourceId, MeasuredWidth, MeasuredHeight);

                        if (errorImage != null)
                        {
                            Post(() => ApplyBitmap(errorImage, false, tcs));
                            return;
                        }
                    }
                }
                catch (Exception ex2)
                {
                    Log.Error(Tag, "Failed to load error image", ex2);
                }
            }

            // Reached when nothing was loaded, on cancellation, or when the error image could not
            // be made; completing here keeps awaiting callers from waiting forever.
            tcs?.TrySetResult(null);
        }

        /// <summary>
        /// Runs on the UI thread; the finally block completes the TaskCompletionSource even on
        /// early returns.
        /// </summary>
        void ApplyBitmap(Bitmap bitmap, bool fromDefaultResource = false, TaskCompletionSource<object> tcs = null)
        {
            try
            {
                if (disposing)
                {
                    return;
                }

                // For example, if a downloaded image is already shown and a default-resource load
                // finishes later, the default is ignored.
                if (fromDefaultResource && hasImage)
                {
                    return;
                }

                hasImage = true;

                // The old bitmaps are recycled before the new one is set, freeing their memory
                // while the drawable is replaced.
                RecycleAndDisposeDrawables();

                SetImageBitmap(bitmap);
                RunAnimation();
            }
            catch (ObjectDisposedException) { }
            finally
            {
                tcs?.TrySetResult(null);

                // This disposes only the .NET wrapper; the Bitmap is not recycled, so the drawable
                // set above can still draw it.
                bitmap?.Dispose();
                bitmap = null;
            }
        }

        void RecycleAndDisposeDrawables()
        {
            // Each bitmap layer of a TransitionDrawable is recycled and the layer disposed.
            if (Drawable is TransitionDrawable transition)
            {
                for (var i = 0; i < transition.NumberOfLayers; i++)
                {
                    var layer = transition.GetDrawable(i);

                    if (layer is BitmapDrawable bitmapDrawable)
                        bitmapDrawable.Bitmap?.Recycle();

                    layer?.Dispose();
                }
            }
            else if (Drawable is BitmapDrawable bitmapDrawable)
            {
                bitmapDrawable.Bitmap?.Recycle();
            }

            Drawable?.Dispose();
        }

        void RunAnimation()
        {
            try
            {
                // A disposed animator wrapper throws here; that case is treated as not running.
                if (animator?.IsRunning ?? false)
                {
                    return;
                }
            }
            catch (ObjectDisposedException) { }

            // The animator is created only while null and stays set after ending, so the fade-in
            // runs at most once per view.
            if (showLoadingAnimation && animator == null)
            {
                var evaluator = new AlphaSatColorMatrixEvaluator();
                var filter = new ColorMatrixColorFilter(evaluator.ColorMatrix);

                Drawable?.SetColorFilter(filter);
                // Start and end values are the same matrix; the evaluator ignores them and
                // computes each frame from the fraction alone.
                animator = ObjectAnimator.OfObject(filter, "colorMatrix", evaluator, evaluator.ColorMatrix, evaluator.ColorMatrix);

                // Reapplying the filter each frame makes the drawable pick up the matrix the
                // evaluator just changed.
                animator.Update += delegate
                {
                    if (disposing)
                    {
                        return;
                    }

                    Drawable?.SetColorFilter(filter);
                };

                // Disposes the evaluator and filter, runs any deferred reload, then removes the
                // filter so the image shows unfiltered.
                animator.AnimationEnd += delegate
                {
                    evaluator?.Dispose();
                    filter?.Dispose();

                    if (sourceWasUpdatedDuringAnimation)
                    {
                        sourceWasUpdatedDuringAnimation = false;

                        CheckPendingImages();
                    }

                    if (disposing)
                    {
                        return;
                    }

                    Drawable?.SetColorFilter((ColorFilter)null);
                };

                animator.SetDuration(1000);
                animator.Start();
            }
        }

        /// <summary>
        /// The flag is set after base.Dispose; pending loads and animator callbacks check it before
        /// acting.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.disposing = true;
        }

        /// <summary>
        /// Recycles the shown bitmap, empties the view and resets hasImage; the source fields are
        /// left unchanged.
        /// </summary>
        void ClearImage()
        {
            (Drawable as BitmapDrawable)?.Bitmap?.Recycle();

            Drawable?.Dispose();

            SetImageResource(0);

            hasImage = false;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Ending before removing listeners lets the end handler dispose the evaluator and
            // filter.
            animator?.End();
            animator?.RemoveAllListeners();
            animator?.Dispose();
            animator = null;

            ClearImage();

            _byteArray = null;
            _imageUrl = null;

            // After this the disposing flag stops all later loads, so the view shows nothing if it
            // is attached again.
            Dispose();
        }
    }

    /// <summary>
    /// Returns the same ColorMatrix instance every frame, mutated in place from the animation
    /// fraction.
    /// </summary>
    class AlphaSatColorMatrixEvaluator : Java.Lang.Object, ITypeEvaluator
    {
        public ColorMatrix ColorMatrix
        {
            get
            {
                return colorMatrix;
            }
        }

        readonly ColorMatrix colorMatrix = new ColorMatrix();
        /// <summary>
        /// Row-major 4x5 matrix: R, G and B rows at 0–4, 5–9 and 10–14, alpha row at 15–19, with
        /// column 4 of each row an additive offset. Entries never written stay zero, so output
        /// alpha is elements[19] whatever the pixel's own alpha.
        /// </summary>
        readonly float[] elements = new float[20];

        public AlphaSatColorMatrixEvaluator(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
        : base(handle, transfer)
        {
        }

        public AlphaSatColorMatrixEvaluator()
        {
        }

        public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue)
        {
            // Alpha reaches full at fraction 2/3. For example, at fraction 0.5, video is 1.5,
            // alpha is 0.75 and elements[19] is round(191.25) = 191.
            var video = fraction * 3;
            var alpha = Math.Min(video, 2) / 2;
            elements[19] = (float)Math.Round(alpha * 255);

            // At fraction 0.5 this is round((1 - 1.5/2.5) * 100) = 40, so each color channel is
            // offset by -40; it reaches 0 at fraction 2.5/3.
            var saturation = (float)Math.Round((1.0f - (Math.Min(video, 2.5f) / 2.5f)) * 100);
            elements[4] = elements[9] = elements[14] = -saturation;

            // Each color row mixes a gray term weighted by luminance coefficients 0.213, 0.715 and
            // 0.072 and scaled by 1 - max(0.2, fraction), plus fraction on the diagonal. At
            // fraction 0 the image is 0.8 × gray; at fraction 1 the matrix is identity with zero
            // offsets.
            var imageAlpha1 = 1.0f - Math.Max(0.2f, fraction);
            var imageAlpha = 0.213f * imageAlpha1;
            var imageAlpha2 = 0.715f * imageAlpha1;
            var imageAlpha3 = 0.072f * imageAlpha1;

            elements[0] = imageAlpha + fraction;
            elements[1] = imageAlpha2;
            elements[2] = imageAlpha3;

            elements[5] = imageAlpha;
            elements[6] = imageAlpha2 + fraction;
            elements[7] = imageAlpha3;

            elements[10] = imageAlpha;
            elements[11] = imageAlpha2;
            elements[12] = imageAlpha3 + fraction;

            colorMatrix.Set(elements);

            return colorMatrix;
        }
    }
}
