/*
 * Shows street view images pushed by the assigned service, swapping to each new one as it arrives.
 * Assigning a service replaces any earlier subscription, animation timings are set on the first
 * layout, and detaching from the window ends the subscription.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Shire.Core.Services.StreetView;

namespace Wolf.Android.Controls
{
    public class StreetViewSwitcher : SwappingImageView
    {
        private bool initializedScaling = false;
        private IDisposable imageBytesSub;
        private byte[] _nextImage;
        private IStreetViewService _svService;
        public IStreetViewService StreetViewService
        {
            get => _svService;
            set
            {
                _svService = value;
                // Disposing first keeps only one subscription alive, so a previously assigned
                // service stops driving the view; assigning null just ends it.
                imageBytesSub?.Dispose();
                imageBytesSub = _svService?.WhenImageAvailableAtCurrentDistance
                    .Subscribe(x =>
                    {
                        // Arrays compare by reference here, so only the same instance delivered
                        // again is skipped.
                        if (_nextImage != null && _nextImage.Equals(x.RawImage))
                            return;

                        _nextImage = x.RawImage;

                        // Images at a different point are animated in; others are swapped without
                        // animation.
                        if (x.IsAtDifferentPoint)
                            AnimateToNewImage(_nextImage);
                        else
                            ShowNewImage(_nextImage);
                    });
            }
        }

        public StreetViewSwitcher(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public StreetViewSwitcher(Context context) : base(context)
        {
        }

        public StreetViewSwitcher(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public StreetViewSwitcher(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public StreetViewSwitcher(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // The flag limits this setup to the first layout pass.
            if (!initializedScaling)
            {
                initializedScaling = true;

                ScaleDurationMs = 250;
                FadeDurationMs = 250;
                SetScaleAnimation(1.25f, 1.25f);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Ends image delivery once the view leaves the window.
            imageBytesSub?.Dispose();
        }
    }
}
