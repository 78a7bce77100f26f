/*
 * Shows one image at a time out of two stacked image views and animates the change between them.
 * Every public image call posts its work to the UI thread. The first image loads straight into the
 * current view. Later images either go into the hidden view, which fades in while the current view
 * plays the fade-out set (with a zoom when enabled), or cross-fade inside the current view through
 * a TransitionDrawable. When the fade-out ends, the two view references trade places and Z order.
 * The property setters change the animation objects built in Initialize, so they rely on that
 * having run.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Shire.Android;
using Shire.Android.Controls;
using Wolf.Core.Utils;
using BitmapFactory = Android.Graphics.BitmapFactory;
using TextureView = Android.Views.TextureView;

namespace Wolf.Android.Controls
{
    public class SwappingImageView : RelativeLayout
    {
        /// <summary>
        /// Set by either LoadInitialImage; until then every Animate and Fade call loads the image
        /// directly instead of animating.
        /// </summary>
        private bool initialImageLoaded;
        private AlphaAnimation imageFadeOut;
        private AlphaAnimation imageFadeIn;
        private ScaleAnimation scaleAnimation;
        /// <summary>
        /// Played on the current view: the fade-out, plus scaleAnimation once Zoom has been
        /// enabled; AnimationSet(true) makes its members share one interpolator.
        /// </summary>
        private AnimationSet animations;
        private SwapImageEffects _animationEffects = SwapImageEffects.Fade;
        public SwapImageEffects AnimationEffects
        {
            get { return _animationEffects; }
            set
            {
                // Only a change from no Zoom to Zoom touches the set, by appending the current
                // scaleAnimation; clearing Zoom leaves the set as it is.
                if (!_animationEffects.HasFlag(SwapImageEffects.Zoom) &&
                    value.HasFlag(SwapImageEffects.Zoom))
                {
                    animations.AddAnimation(scaleAnimation);
                }

                _animationEffects = value;
            }
        }

        private int _fadeDurationMs = 500;
        public int FadeDurationMs
        {
            get { return _fadeDurationMs; }
            set
            {
                // Applies to both halves of the swap so the fade-in and fade-out stay in step;
                // FadeToNewImage also reads it as the cross-fade length.
                _fadeDurationMs = value;
                imageFadeIn.Duration = _fadeDurationMs;
                imageFadeOut.Duration = _fadeDurationMs;
            }
        }

        private int _fadeOffsetMs = 0;
        public int FadeOffsetMs
        {
            get { return _fadeOffsetMs; }
            set
            {
                // Delays both fades by the same amount; the scale animation keeps its own zero
                // offset, so with Zoom it starts before the fades.
                _fadeOffsetMs = value;
                imageFadeIn.StartOffset = _fadeOffsetMs;
                imageFadeOut.StartOffset = _fadeOffsetMs;
            }
        }

        private int _scaleDurationMs = 500;
        public int ScaleDurationMs
        {
            get { return _scaleDurationMs; }
            set
            {
                _scaleDurationMs = value;
                // Only the live scale animation is updated here; SetScaleAnimation reads this
                // value when it builds a replacement.
                if (scaleAnimation != null)
                {
                    scaleAnimation.Duration = _scaleDurationMs;
                }
            }
        }

        private ImageView.ScaleType _swappingScaleType = ImageView.ScaleType.FitXy;
        public ImageView.ScaleType SwappingImageScaleType
        {
            get { return _swappingScaleType; }
            set
            {
                // Both views get the same scale type so a swap does not change how the image is
                // fitted.
                _swappingScaleType = value;
                imageView0.SetScaleType(_swappingScaleType);
                imageView1.SetScaleType(_swappingScaleType);
            }
        }

        /// <summary>
        /// Runtime wrapping constructor: Initialize is not called on this path, so the child views
        /// and animations are not set up by it.
        /// </summary>
        public SwappingImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SwappingImageView(Context context) : base(context)
        {
            Initialize(context, null);
        }

        public SwappingImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public SwappingImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        public SwappingImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs);
        }

        private BetterImageView currentImageView;
        private BetterImageView hiddenImageView;

        private BetterImageView imageView1;
        private BetterImageView imageView0;

        private void Initialize(Context context, IAttributeSet attrs)
        {
            // Inflating into this with attachToRoot true makes the two image views children of
            // this layout, so the FindViewById calls below find them.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.imageswitcher_layout, this, true);

            imageView1 = FindViewById<BetterImageView>(Resource.Id.ImageView1);
            imageView0 = FindViewById<BetterImageView>(Resource.Id.ImageView0);

            // Background colours come from the SwappingImageView styleable and default to
            // transparent; without attributes the views keep their layout backgrounds.
            if (context != null && attrs != null)
            {
                var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwappingImageView);
                var imageView1Background = a.GetColor(1, Color.Transparent);
                var imageView0Background = a.GetColor(0, Color.Transparent);
                imageView1.SetBackgroundColor(imageView1Background);
                imageView0.SetBackgroundColor(imageView0Background);
                a.Recycle();
            }

            // imageView1 starts as the shown view and imageView0 as the one that receives the next
            // animated image.
            currentImageView = imageView1;
            hiddenImageView = imageView0;

            imageFadeIn = new AlphaAnimation(0.0f, 1.0f)
            {
                Duration = FadeDurationMs,
                StartOffset = FadeOffsetMs,
            };

            imageFadeOut = new AlphaAnimation(1.0f, 0.0f)
            {
                Duration = FadeDurationMs,
                StartOffset = FadeOffsetMs,
            };

            // Starts as an identity scale (1 to 1 on both axes), so even with Zoom enabled it has
            // no visible effect until SetScaleAnimation replaces it.
            scaleAnimation = new ScaleAnimation(1.0f, 1.0f, 1.0f, 1.0f, 640, 360);
            scaleAnimation.StartOffset = 0;

            // Runs when the fade-out on the current view ends. The views swap roles, the newly
            // shown one is raised to Z 0 and the old one lowered to Z -1. ClearAnimation then
            // drops the finished set from the old view.
            imageFadeOut.AnimationEnd += (sender, e) =>
            {
                var temp = currentImageView;
                currentImageView = hiddenImageView;
                hiddenImageView = temp;
                currentImageView.SetZ(0);
                hiddenImageView.SetZ(-1);
                hiddenImageView.ClearAnimation();
                hiddenImageView.Invalidate();
                currentImageView.Invalidate();
            };
            animations = new AnimationSet(true);
            // The default effect is Fade only, so normally the set holds just the fade-out.
            if (AnimationEffects.HasFlag(SwapImageEffects.Zoom))
            {
                animations.AddAnimation(scaleAnimation);
            }

            animations.AddAnimation(imageFadeOut);
        }

        /// <summary>
        /// Pivots at the view centre using Width and Height at call time, so it belongs after
        /// layout; before that both are 0 and the zoom pivots at the top-left corner. For a 1080 by
        /// 1920 view with endX = endY = 1.2, the outgoing image grows by a fifth around (540, 960).
        /// </summary>
        public void SetScaleAnimation(float endX, float endY)
        {
            // If Zoom was not yet set, the AnimationEffects setter appends the old scaleAnimation;
            // the Remove on the next line takes it out again before the new one is added, so the
            // set holds one scale animation.
            AnimationEffects |= SwapImageEffects.Zoom;
            animations.Animations.Remove(scaleAnimation);
            scaleAnimation?.Dispose();
            scaleAnimation = new ScaleAnimation(1.0f, endX, 1.0f, endY, Width / 2f, Height / 2f);
            scaleAnimation.Duration = ScaleDurationMs;
            scaleAnimation.StartOffset = 0;
            animations.AddAnimation(scaleAnimation);
        }

        /// <summary>
        /// Loads without animation on the UI thread; the swallowed ObjectDisposedException covers
        /// the view being disposed before the posted action runs.
        /// </summary>
        public void ShowNewImage(byte[] imageData)
        {
            Post(() =>
            {
                try
                {
                    LoadInitialImage(imageData);
                }
                catch (ObjectDisposedException)
                {
                }
            });
        }
        
        public void ShowNewImage(int imageId)
        {
            Post(() =>
            {
                try
                {
                    LoadInitialImage(imageId);
                }
                catch (ObjectDisposedException)
                {
                }
            });
        }
        
        /// <summary>
        /// Before any image has been shown this only loads the image; afterwards the resource goes
        /// into the hidden view and the swap animation starts at once.
        /// </summary>
        public void AnimateToNewImage(int imageId)
        {
            Post(() =>
            {
                try
                {
                    if (!initialImageLoaded)
                    {
                        LoadInitialImage(imageId);
                    }
                    else
                    {
                        hiddenImageView.ResourceId = imageId;
                        HandleAnimations();
                    }
                }
                catch (ObjectDisposedException)
                {
                }
            });
        }

        public void AnimateToNewImage(byte[] imageData)
        {
            Post(() =>
            {
                try
                {
                    if (!initialImageLoaded)
                    {
                        LoadInitialImage(imageData);
                    }
                    else
                    {
                        // The bytes go to the hidden view, which receives HandleAnimations as a
                        // callback instead of the animation being started here.
                        hiddenImageView
                            .SetBytesAndAnimate(imageData,
                                HandleAnimations);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
            });
        }

        public void FadeToNewImage(byte[] imageData)
        {
            // The check runs before posting, so a null or empty array is logged and dropped
            // without touching the views.
            if (imageData == null || imageData.Length == 0)
            {
                fenreVio.Logger.Log.Trace("Images",
                    "Ignoring fade to new image on null / empty byte array");
                return;
            }

            Post(() =>
            {
                try
                {
                    // Also falls back to a direct load when the current view has no drawable,
                    // since the cross-fade needs a previous image to fade from.
                    if (!initialImageLoaded || currentImageView.Drawable == null)
                    {
                        LoadInitialImage(imageData);
                    }
                    else
                    {
                        // A null from DecodeByteArray becomes an exception so the general catch
                        // below logs it instead of a drawable being built from nothing.
                        var decodedBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length)
                            ?? throw new InvalidOperationException("Image data could not be decoded");
                        var nextBitmap = new BitmapDrawable(Resources, decodedBitmap);
                        HandleFadeSwapAnimation(nextBitmap);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (Exception e)
                {
                    fenreVio.Logger.Log.Error("Images", "Exception in FadeToNewImage", e);
                }
            });
        }

        private void LoadInitialImage(int imageId)
        {
            initialImageLoaded = true;
            currentImageView.ResourceId = imageId;

        }

        private void LoadInitialImage(byte[] imageData)
        {
            initialImageLoaded = true;
            currentImageView.ByteArray = imageData;
        }
        
        /// <summary>
        /// The hidden view fades in while the current view plays the set; the handler attached in
        /// Initialize swaps the roles when the fade-out ends. Without the Fade flag, the hidden
        /// view shows at full opacity while the set still runs on the current view.
        /// </summary>
        private void HandleAnimations()
        {
            try
            {
                if (AnimationEffects.HasFlag(SwapImageEffects.Fade))
                {
                    hiddenImageView?.StartAnimation(imageFadeIn);
                }

                currentImageView?.StartAnimation(animations);
            }
            catch (ObjectDisposedException)
            {
            }
        }
        
        
        /// <summary>
        /// Cross-fades inside the current view only, with no view swap. If the previous drawable is
        /// itself a transition from an earlier fade, its last layer is used. So after fading A to B
        /// and then to C, the new transition is B to C rather than a nested one.
        /// </summary>
        private void HandleFadeSwapAnimation(Drawable next)
        {
            var previous = currentImageView.Drawable?.Current;
            if (previous is TransitionDrawable previousTransition)
            {
                previous = previousTransition.GetDrawable(previousTransition.NumberOfLayers - 1);
            }
            var td = new TransitionDrawable(new []{previous, next});
            td.CrossFadeEnabled = true;
            currentImageView.SetImageDrawable(td);
            td.StartTransition(FadeDurationMs);
        }
    }
}
