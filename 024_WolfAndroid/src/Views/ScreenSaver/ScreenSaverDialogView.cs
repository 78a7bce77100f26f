/*
 * Builds a full-screen screen saver fragment on top of BaseSwappingBackgroundView. It finds its
 * views and measures the screen and the content box in density-independent pixels before calling
 * the base OnViewCreated. The base class can then read those sizes and views. Taps anywhere on the
 * screen go to the view model. The current image index and position index are bound between the
 * fragment and the view model.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core;
using Wolf.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Core.ScreenSaver;
using Wolf.Core;
using Wolf.Core.Controls;

namespace Wolf.Android.Views.ScreenSaver
{
    public class ScreenSaverDialogView : BaseSwappingBackgroundView<ScreenSaverDialogViewModel>
    {
        private RelativeLayout screen;
        FenrevioTextView tapToStartText;

        protected override int LayoutId => Resource.Layout.ScreenSaverDialogView;
        /// <summary>
        /// Evaluates to null when backgroundImageUtil is null, because of the null-conditional
        /// call.
        /// </summary>
        protected override int[] imageResources => backgroundImageUtil?.GetScreenSaverImages();
        protected override float dpWidth { get; set; }
        protected override float dpHeight { get; set; }
        protected override float boxWidth { get; set; }
        protected override float boxHeight { get; set; }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // View is the fragment's inflated root, which is already available inside
            // OnViewCreated.
            screen = View.FindViewById<RelativeLayout>(Resource.Id.screen);
            backgroundImage = View.FindViewById<SwappingImageView>(Resource.Id.backgroundImage);
            contentView = View.FindViewById<LinearLayout>(Resource.Id.contentView);

            tapToStartText = View.FindViewById<FenrevioTextView>(Resource.Id.tapToStartText);
            this.tapToStartText.Text = Wolf.Core.Resources.AppStrings.tap_to_start;

            var metrics = Resources.DisplayMetrics;
            // Pixels are divided by density to give dp. For example, 1080 px at a density of 2.0
            // gives 540 dp.
            dpWidth = metrics.WidthPixels / metrics.Density;
            dpHeight = metrics.HeightPixels / metrics.Density;

            // An unspecified spec with size 0 lets the content measure at its natural size with no
            // constraint.
            var measureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            contentView.Measure(measureSpec, measureSpec);

            boxWidth = contentView.MeasuredWidth / metrics.Density;
            // The box height comes from the button_height dimension, not from the measured content
            // height.
            boxHeight = Resources.GetDimension(Resource.Dimension.button_height) / metrics.Density;

            // Called last, so the views and the four size fields are all set when the base logic
            // runs.
            base.OnViewCreated(view, savedInstanceState);
        }

        protected override void BindViewModel()
        {
            var set = this.CreateBindingSet<ScreenSaverDialogView, ScreenSaverDialogViewModel>();

            set.Bind(screen)
               .For(v => v.ClickEvent())
               .To(vm => vm.ScreenTouched);
            set.Bind(this)
               .For(x => x.CurrentImageIndex)
               .To(vm => vm.CurrentImageIndex);
            set.Bind(this)
               .For(x => x.CurrentPositionIndex)
               .To(vm => vm.CurrentPositionIndex);

            set.Apply();
        }

        protected override void CleanUp()
        {
        }
    }
}
