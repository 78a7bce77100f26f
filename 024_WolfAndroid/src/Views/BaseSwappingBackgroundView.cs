/*
 * Adds to full-screen dialogs a content box that jumps between five preset offsets with a fade,
 * over a background that swaps images. OnViewCreated fills the offset tables, either centred
 * margins or a fixed strength-mirror layout, and places the box at position 0. It then calls
 * BindViewModel, whose bindings drive the CurrentImageIndex and CurrentPositionIndex setters. Each
 * setter immediately animates the background or moves the box.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MikePhil.Charting.Util;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Android.Views.Dialogs;
using Wolf.Core;

namespace Wolf.Android.Views
{
    public abstract class BaseSwappingBackgroundView<T> : BaseFullScreenDialogView<T>
        where T : BaseSwappingBackgroundViewModel, IMvxViewModel
    {
        int _currentImageIndex;
        protected LinearLayout contentView;
        protected SwappingImageView backgroundImage;
        /// <summary>
        /// Stays unset if IBackgroundImageUtil is not registered.
        /// </summary>
        protected IBackgroundImageUtil backgroundImageUtil;

        AlphaAnimation fadeOut;
        AlphaAnimation fadeIn;

        int _currentPositionIndex;

        int[] xOffsets;
        int[] yOffsets;

        /// <summary>
        /// CurrentImageIndex indexes into this array, so bound values must stay within its length.
        /// </summary>
        protected abstract int[] imageResources { get; }
        protected abstract float dpWidth { get; set; }
        protected abstract float dpHeight { get; set; }
        protected abstract float boxWidth { get; set; }
        protected abstract float boxHeight { get; set; }
        protected abstract void BindViewModel();

        public int CurrentImageIndex
        {
            get { return _currentImageIndex; }
            set
            {
                _currentImageIndex = value;
                // The setter animates on each assignment, even when the index is unchanged.
                backgroundImage.AnimateToNewImage(imageResources[_currentImageIndex]);
            }
        }

        public int CurrentPositionIndex
        {
            get { return _currentPositionIndex; }
            set
            {
                _currentPositionIndex = value;
                // Valid values are 0 to 4, matching the five offset slots.
                AnimateToNewPosition();
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            if (Mvx.TryResolve<IBackgroundImageUtil>(out var backgroundImageUtil))
            {
                this.backgroundImageUtil = backgroundImageUtil;
            }

            // Not cancelable, so Back and outside touches do not dismiss the dialog.
            this.Cancelable = false;

            fadeOut = new AlphaAnimation(1.0f, 0.0f);
            fadeOut.Duration = 500;

            fadeIn = new AlphaAnimation(0.0f, 1.0f);
            fadeIn.Duration = 500;

            if (ViewModel.IsStrengthMirror)
            {
                InitializeStrengthMirrorBoxPositions();
            }
            else
            {
                InitializeBoxPositions();
            }

            // The offsets must be filled before this call, because it indexes them.
            MoveBoxToPosition(0);

            BindViewModel();
        }

        void InitializeBoxPositions()
        {
            // A quarter of the free space in dp. Example: dpWidth 360 and boxWidth 200 give
            // halfXMargin 40, half of the 80 dp gap on each side.
            int halfXMargin = (int)((dpWidth - boxWidth) / 4);
            int halfYMargin = (int)((dpHeight - boxHeight) / 4);

            xOffsets = new int[5];
            yOffsets = new int[5];

            xOffsets[0] = 0;
            yOffsets[0] = halfYMargin;

            xOffsets[1] = -halfXMargin;
            yOffsets[1] = -halfYMargin;

            xOffsets[2] = halfXMargin;
            yOffsets[2] = 0;

            xOffsets[3] = -halfXMargin;
            yOffsets[3] = 0;

            xOffsets[4] = halfXMargin;
            yOffsets[4] = -halfYMargin;
        }

        /// <summary>
        /// These offsets are stored in pixels, not dp, and are added after density scaling in
        /// MoveBoxToPosition.
        /// </summary>
        void InitializeStrengthMirrorBoxPositions()
        {
            xOffsets = new int[5];
            yOffsets = new int[5];

            xOffsets[0] = -25;
            yOffsets[0] = 0;

            xOffsets[1] = -25;
            yOffsets[1] = -(int)Utils.ConvertDpToPixel(164);

            xOffsets[2] = -25;
            yOffsets[2] = (int)Utils.ConvertDpToPixel(328);

            xOffsets[3] = -25;
            yOffsets[3] = (int)Utils.ConvertDpToPixel(164);

            xOffsets[4] = -25;
            yOffsets[4] = -(int)Utils.ConvertDpToPixel(290);
        }

        void MoveBoxToPosition(int position)
        {
            // Layout params can only be changed on the UI thread, and the setters may run from
            // binding updates on other threads.
            Activity.RunOnUiThread(() =>
            {
                try
                {
                    contentView.StartAnimation(fadeOut);

                    int xOffset = xOffsets[position];
                    int yOffset = yOffsets[position];

                    RelativeLayout.LayoutParams layoutParams = contentView.LayoutParameters as RelativeLayout.LayoutParams;

                    if (ViewModel.IsStrengthMirror)
                    {
                        // Centres the box vertically in pixels, then adds a pixel offset, such as
                        // the 164 dp converted for position 1.
                        layoutParams.TopMargin = (int)(((dpHeight - boxHeight) / 2) * Resources.DisplayMetrics.Density) + yOffset;
                    }
                    else
                    {
                        // The dp offset is added before scaling. Example: dpHeight 640, boxHeight
                        // 400 and yOffset 60 give (120 + 60) times density 2, which is 360 px.
                        layoutParams.TopMargin = (int)(((dpHeight - boxHeight) / 2 + yOffset) * Resources.DisplayMetrics.Density);
                    }

                    // Horizontal offsets are always treated as dp here, including the
                    // strength-mirror value of -25.
                    layoutParams.LeftMargin = (int)(((dpWidth - boxWidth) / 2 + xOffset) * Resources.DisplayMetrics.Density);

                    contentView.LayoutParameters = layoutParams;

                    contentView.Parent.RequestLayout();
                    contentView.StartAnimation(fadeIn);
                }
                catch (ObjectDisposedException e)
                {
                    Log.Error<BaseSwappingBackgroundView<T>>("Error accessing object that has already been disposed", e);
                }
            });
        }

        void AnimateToNewPosition()
        {
            MoveBoxToPosition(CurrentPositionIndex);
        }
    }
}
