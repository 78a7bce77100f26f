/*
 * Builds a scrolling marketing page of three panels, each one display high. SetupView looks up
 * every view, fills all text from AppStrings, sizes the panels and binds two view model flags and
 * three taps. The flags arrive through the FinishedUpdatingAssets and ShowVideoReplay setters,
 * which reload images or swap the video button's icon and label. UpdateImages reads the image path
 * lists from ViewModel and maps them by position onto the image views collected in featureImages
 * and workoutTypeImages.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using System.Collections.Generic;
using System.Linq;
using Wolf.Core.RetailDemo.ViewModels.StrengthMirror;
using Wolf.Core.Resources;
using App = Android.App.Application;
using Uri = Android.Net.Uri;

namespace Wolf.Android.RetailDemo.Views.StrengthMirror
{
    /// <summary>
    /// SensorPortrait keeps the page in portrait while letting the sensor choose between upright
    /// and upside-down.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class StrengthMirrorDemoModeMarketingView : DemoModeViewBase<StrengthMirrorDemoModeMarketingViewModel>
    {
        private ImageView headerImage;
        private TextView headerTitle;
        private TextView headerBody;
        private TextView headerScrollText;
        private ImageView videoPlayButton;
        private TextView videoPlayText;

        private ImageView featureOneImage;
        private TextView featureOneTitle;
        private TextView featureOneBody;

        private ImageView featureTwoImage;
        private TextView featureTwoTitle;
        private TextView featureTwoBody;

        private ImageView featureThreeImage;
        private TextView featureThreeTitle;
        private TextView featureThreeBody;

        private TextView workoutTypesHeaderTitle;
        private TextView workoutTypesSectionOneTitle;
        private TextView workoutTypesSectionOneBody;

        private TextView workoutTypesSectionTwoTitle;
        private TextView workoutTypesSectionTwoBody;

        private TextView workoutTypesSectionThreeTitle;
        private TextView workoutTypesSectionThreeBody;

        private TextView workoutTypeOneTitle;
        private TextView workoutTypeTwoTitle;
        private TextView workoutTypeThreeTitle;
        private TextView workoutTypeFourTitle;
        private TextView workoutTypeFiveTitle;
        private TextView workoutTypeSixTitle;
        private TextView workoutTypeSevenTitle;
        private TextView workoutTypeEightTitle;
        private TextView workoutTypeNineTitle;

        private Button exitDemoModeButton;
        /// <summary>
        /// Backing fields for the two bound properties; their setters refresh the UI on every
        /// assignment, even when the value does not change.
        /// </summary>
        private bool _finishedUpdatingAssets;
        private bool _showVideoReplay;

        /// <summary>
        /// Kept as a list instead of separate fields so UpdateImages can set the images by index;
        /// the order of the Add calls in FindViews decides which path lands on which image.
        /// </summary>
        private readonly List<ImageView> featureImages = new List<ImageView>();
        private readonly List<ImageView> workoutTypeImages = new List<ImageView>();

        protected override int LayoutResId => 2131624419;

        /// <summary>
        /// Bound from the view model's FinishedUpdatingAssets. Each set, true or false, reloads all
        /// images through UpdateImages, which reads from ViewModel, so a view model must be
        /// attached when the binding writes.
        /// </summary>
        public bool FinishedUpdatingAssets
        {
            set
            {
                _finishedUpdatingAssets = value;
                UpdateImages();
            }
            get => _finishedUpdatingAssets;
        }

        /// <summary>
        /// Bound from ShowVideoButtonAsReplayButton; each set redraws the play button and its label
        /// through UpdateVideoReplay.
        /// </summary>
        public bool ShowVideoReplay
        {
            set
            {
                _showVideoReplay = value;
                UpdateVideoReplay();
            }
            get => _showVideoReplay;
        }

        protected override void SetupView()
        {
            base.SetupView();

            FindViews();
            SetViewText();

            // Each of the three panels gets the display height in pixels; on a 1920-pixel-tall
            // screen every panel is 1920 pixels high and fills one screen.
            var marketingOneView = FindViewById(2131429328);
            marketingOneView.LayoutParameters.Height = Resources.DisplayMetrics.HeightPixels;

            var marketingTwoView = FindViewById(2131429329);
            marketingTwoView.LayoutParameters.Height = Resources.DisplayMetrics.HeightPixels;

            var marketingThreeView = FindViewById(2131429330);
            marketingThreeView.LayoutParameters.Height = Resources.DisplayMetrics.HeightPixels;

            var bindingSet = this.CreateBindingSet<StrengthMirrorDemoModeMarketingView, StrengthMirrorDemoModeMarketingViewModel>();
            bindingSet
                .Bind(this)
                .For(x => x.FinishedUpdatingAssets)
                .To(vm => vm.FinishedUpdatingAssets);

            bindingSet
                .Bind(this)
                .For(x => x.ShowVideoReplay)
                .To(vm => vm.ShowVideoButtonAsReplayButton);

            // The icon and the label below are both bound to PlayVideoButtonTap, so tapping either
            // runs the same command.
            bindingSet
                .Bind(videoPlayButton)
                .For(MvxBindingHelpers.ClickEvent(videoPlayButton))
                .To(vm => vm.PlayVideoButtonTap);

            bindingSet
                .Bind(videoPlayText)
                .For(MvxBindingHelpers.ClickEvent(videoPlayText))
                .To(vm => vm.PlayVideoButtonTap);

            bindingSet
                .Bind(exitDemoModeButton)
                .For(MvxBindingHelpers.ClickEvent(exitDemoModeButton))
                .To(vm => vm.ExitDemoModeButtonTap);

            // The bindings take effect only once Apply runs, after every view field has been set.
            bindingSet.Apply();
        }

        /// <summary>
        /// Fills every view field and appends three feature images and nine workout type images to
        /// their lists, matching the upper bounds checked in UpdateImages.
        /// </summary>
        private void FindViews()
        {
            headerImage = FindViewById<ImageView>(2131429325);
            headerTitle = FindViewById<TextView>(2131429326);
            headerBody = FindViewById<TextView>(2131429324);
            headerScrollText = FindViewById<TextView>(2131429344);

            videoPlayButton = FindViewById<ImageView>(2131429342);
            videoPlayText = FindViewById<TextView>(2131427823);

            featureOneTitle = FindViewById<TextView>(2131429314);
            featureOneBody = FindViewById<TextView>(2131429312);

            featureTwoTitle = FindViewById<TextView>(2131429320);
            featureTwoBody = FindViewById<TextView>(2131429318);

            featureThreeTitle = FindViewById<TextView>(2131429317);
            featureThreeBody = FindViewById<TextView>(2131429315);

            // Paths 0, 1 and 2 of ImagePathsFeatures go to these three images in the order they
            // are added.
            featureImages.Add(FindViewById<ImageView>(2131429313));
            featureImages.Add(FindViewById<ImageView>(2131429319));
            featureImages.Add(FindViewById<ImageView>(2131429316));

            workoutTypesHeaderTitle = FindViewById<TextView>(2131429331);

            workoutTypesSectionOneTitle = FindViewById<TextView>(2131429335);
            workoutTypesSectionOneBody = FindViewById<TextView>(2131429333);

            workoutTypesSectionTwoTitle = FindViewById<TextView>(2131429341);
            workoutTypesSectionTwoBody = FindViewById<TextView>(2131429339);

            workoutTypesSectionThreeTitle = FindViewById<TextView>(2131429338);
            workoutTypesSectionThreeBody = FindViewById<TextView>(2131429336);

            workoutTypeOneTitle = FindViewById<TextView>(2131429364);
            workoutTypeTwoTitle = FindViewById<TextView>(2131429376);
            workoutTypeThreeTitle = FindViewById<TextView>(2131429373);
            workoutTypeFourTitle = FindViewById<TextView>(2131429358);
            workoutTypeFiveTitle = FindViewById<TextView>(2131429355);
            workoutTypeSixTitle = FindViewById<TextView>(2131429370);
            workoutTypeSevenTitle = FindViewById<TextView>(2131429367);
            workoutTypeEightTitle = FindViewById<TextView>(2131429352);
            workoutTypeNineTitle = FindViewById<TextView>(2131429361);

            // Path i of ImagePathsWorkoutTypes goes to the i-th image added here, counting from
            // zero.
            workoutTypeImages.Add(FindViewById<ImageView>(2131429363));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429375));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429372));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429357));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429354));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429369));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429366));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429351));
            workoutTypeImages.Add(FindViewById<ImageView>(2131429360));

            exitDemoModeButton = FindViewById<Button>(2131429311);
        }

        /// <summary>
        /// Sets each fixed label once. videoPlayText starts with the watch-video text, the same
        /// text UpdateVideoReplay uses when ShowVideoReplay is false.
        /// </summary>
        private void SetViewText()
        {
            headerTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_one_title;
            headerBody.Text = AppStrings.strength_mirror_demo_mode_marketing_one_body;
            videoPlayText.Text = AppStrings.strength_mirror_demo_mode_marketing_one_watch_video;

            headerScrollText.Text = AppStrings.retail_demo_mode_scroll_for_more_benefits;

            featureOneTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_two_feature_one_title;
            featureOneBody.Text = AppStrings.strength_mirror_demo_mode_marketing_two_feature_one_body;

            featureTwoTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_two_feature_two_title;
            featureTwoBody.Text = AppStrings.strength_mirror_demo_mode_marketing_two_feature_two_body;

            featureThreeTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_two_feature_three_title;
            featureThreeBody.Text = AppStrings.strength_mirror_demo_mode_marketing_two_feature_three_body;

            workoutTypesHeaderTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_title;

            workoutTypesSectionOneTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_header_section_one_title;
            workoutTypesSectionOneBody.Text = AppStrings.strength_mirror_demo_mode_marketing_three_header_section_one_body;

            workoutTypesSectionTwoTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_header_section_two_title;
            workoutTypesSectionTwoBody.Text = AppStrings.strength_mirror_demo_mode_marketing_three_header_section_two_body;

            workoutTypesSectionThreeTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_header_section_three_title;
            workoutTypesSectionThreeBody.Text = AppStrings.strength_mirror_demo_mode_marketing_three_header_section_three_body;

            workoutTypeOneTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_one;
            workoutTypeTwoTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_two;
            workoutTypeThreeTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_three;
            workoutTypeFourTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_four;
            workoutTypeFiveTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_five;
            workoutTypeSixTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_six;
            workoutTypeSevenTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_seven;
            workoutTypeEightTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_eight;
            workoutTypeNineTitle.Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_nine;

            exitDemoModeButton.Text = AppStrings.strength_mirror_demo_mode_marketing_three_exit;
        }

        /// <summary>
        /// Switches between two states: when ShowVideoReplay is true the replay drawable and text
        /// are shown, otherwise the play drawable and watch-video text set in SetViewText are
        /// restored.
        /// </summary>
        private void UpdateVideoReplay()
        {
            if (ShowVideoReplay)
            {
                videoPlayButton.SetImageDrawable(ContextCompat.GetDrawable(App.Context, 2131231384));
                videoPlayText.Text = AppStrings.strength_mirror_demo_mode_marketing_one_replay_video;
            }
            else
            {
                videoPlayButton.SetImageDrawable(ContextCompat.GetDrawable(App.Context, 2131231375));
                videoPlayText.Text = AppStrings.strength_mirror_demo_mode_marketing_one_watch_video;
            }
        }

        private void UpdateImages()
        {
            // Only the first header path is used; a null or empty list leaves the header image as
            // it is.
            var headerImagePaths = ViewModel.ImagePathsMarketingHeader.Value;
            if (headerImagePaths != null && headerImagePaths.Count > 0)
            {
                headerImage.SetImageURI(Uri.Parse(headerImagePaths.First()));
            }

            var featuresImagePaths = ViewModel.ImagePathsFeatures.Value;

            // Features are applied only for one to three paths, which keeps every index inside
            // featureImages. For example, two paths set images 0 and 1 and leave the third
            // unchanged, while four paths set none.
            if (featuresImagePaths != null && featuresImagePaths.Count > 0 && featuresImagePaths.Count <= 3)
            {
                for (var number = 0; number < featuresImagePaths.Count; number++)
                {
                    featureImages[number].SetImageURI(Uri.Parse(featuresImagePaths[number]));
                }
            }

            var workoutTypesImagePaths = ViewModel.ImagePathsWorkoutTypes.Value;
            // Same rule with a limit of nine for workoutTypeImages: nine paths fill every image,
            // while ten or more leave all of them unchanged.
            if(workoutTypesImagePaths != null && workoutTypesImagePaths.Count > 0  && workoutTypesImagePaths.Count <= 9)
            {
                for (var number = 0; number < workoutTypesImagePaths.Count; number++)
                {
                    // Uri.Parse turns each path string into the Uri that SetImageURI takes.
                    workoutTypeImages[number].SetImageURI(Uri.Parse(workoutTypesImagePaths[number]));
                }
            }
        }
    }
}
