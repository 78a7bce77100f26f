/*
 * Builds the scrolling marketing pages shown in retail demo mode on Android, choosing between a
 * standard layout and a vault layout used when the view model reports a strength mirror. SetupView
 * runs once: it hides the unused layout, looks up every view for the chosen variant, fills in
 * fixed and console-specific text and icons, sizes the pages from the real screen height, and
 * binds the activity to its view model. Afterwards, three bound flags from the view model push in
 * cached image paths, feature text and the final feature count, and each setter redraws its own
 * part of the page. CleanUp releases the views and image views at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Collections;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Pelrenia.Core;
using Pelrenia.Core.DataObjects;
using Splat;
using Wolf.Android.Util;
using Wolf.Android.Views;
using Wolf.Core.Controls;
using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Resources;
using Wolf.Android.Converters;
using Object = Java.Lang.Object;

namespace Wolf.Android.RetailDemo.Views
{
    /// <summary>
    /// These configuration changes are declared so Android does not recreate the activity on
    /// keyboard, orientation or screen-size changes, and the views found in SetupView and the
    /// cached screen height stay in use. ScreenOrientation.Behind makes the activity take the
    /// orientation of the activity beneath it in the stack.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Behind)]
    public class RetailDemoModeMarketingView : DemoModeViewBase<RetailDemoModeMarketingViewModel>
    {
        #region Private Constants

        /// <summary>
        /// Upper bounds for each group of image paths or texts pushed in by the view model. A list
        /// longer than its bound is skipped whole in UpdateImages or UpdateFeatureTitlesAndBodies,
        /// because the page has only that many slots. FeaturesMaxCount also matches the five
        /// feature cards and drives the hiding thresholds in SetUnusedFeatureCardViewsInvisible.
        /// </summary>
        private const int HeaderImagesMaxCount = 1;
        private const int FeaturesMaxCount = 5;
        private const int TrainersImagesMaxCount = 1;
        private const int WorkoutTypesImagesMaxCount = 9;
        /// <summary>
        /// Divisors used by SetFeaturesPageHeight. The features page height is the screen height
        /// times the feature count, divided by this ratio, so the standard layout gives each
        /// feature a full screen while the mirror layout fits three features into one screen.
        /// </summary>
        private const double RdmFeaturesOnScreen = 1;
        private const double RdmMirrorFeaturesOnScreen = 3;

        #endregion

        #region Private Members

        /// <summary>
        /// Set at the end of CleanUpViews so that a second CleanUp call does not dispose the same
        /// Java-backed views again.
        /// </summary>
        private bool viewsCleanedUp;

        // Layouts
        private LinearLayout retailDemoModeLayout;
        /// <summary>
        /// Both layouts are found in the same inflated resource; ChangeToVaultLayoutIfNeeded hides
        /// one of the pair so only the variant for the current device is shown.
        /// </summary>
        private LinearLayout retailDemoModeVaultLayout;

        // Page One
        private View pageOne;
        private ImageView backgroundImage;
        private TextView headerTitle;
        private TextView headerBody;
        private TextView headerScrollText;
        private ImageView headerScrollImage;
        private RelativeLayout videoPlayButton;

        // Page Two
        private View pageTwo;
        private AndroidX.CardView.Widget.CardView retailDemoFeaturesSectionOne;
        private AndroidX.CardView.Widget.CardView retailDemoFeaturesSectionTwo;
        private AndroidX.CardView.Widget.CardView retailDemoFeaturesSectionThree;
        private AndroidX.CardView.Widget.CardView retailDemoFeaturesSectionFour;
        private AndroidX.CardView.Widget.CardView retailDemoFeaturesSectionFive;
        /// <summary>
        /// The three feature lists are filled in card order, one to five, by FindViews, so index i
        /// in each list lines up with entry i of the view model's feature titles, bodies and image
        /// paths. The fifth entry of each list uses the same resource ID in both layouts.
        /// </summary>
        private List<TextView> featureTitles = new List<TextView>();
        private List<TextView> featureBodies = new List<TextView>();
        private List<ImageView> featureImages = new List<ImageView>();

        // Page Three (Trainers)
        private TextView trainerTitle;
        private TextView trainerBody;
        private ImageView trainerImage;

        // Page Four (Workout experience)
        private View pageFour;
        private TextView workoutExperienceSectionTitle;
        private ImageView workoutExperienceSectionOneLogo;
        private TextView workoutExperienceSectionOneTitle;
        private TextView workoutExperienceSectionOneBody;
        private ImageView workoutExperienceSectionTwoLogo;
        private TextView workoutExperienceSectionTwoTitle;
        private TextView workoutExperienceSectionTwoBody;
        private ImageView workoutExperienceSectionThreeLogo;
        private TextView workoutExperienceSectionThreeTitle;
        private TextView workoutExperienceSectionThreeBody;
        private ImageView workoutExperienceSectionFourLogo;
        private TextView workoutExperienceSectionFourTitle;
        private TextView workoutExperienceSectionFourBody;
        private ImageView workoutExperienceSectionFiveLogo;
        private TextView workoutExperienceSectionFiveTitle;
        private TextView workoutExperienceSectionFiveBody;
        private ImageView workoutExperienceSectionSixLogo;
        private TextView workoutExperienceSectionSixTitle;
        private TextView workoutExperienceSectionSixBody;

        // Page Five
        private TextView workoutTypesTitle;
        private TextView workoutTypesBody;
        /// <summary>
        /// Nine image slots added in order one to nine; index i receives the i-th workout-type
        /// image path in UpdateImages. Every entry is also bound as a click target for the
        /// start-workout command.
        /// </summary>
        private List<ImageView> workoutTypeImages = new List<ImageView>();
        /// <summary>
        /// Filled only for the strength mirror layout, so it stays empty otherwise; SetViewText
        /// indexes into it only under that same condition.
        /// </summary>
        private List<TextView> workoutTypeTitles = new List<TextView>();
        private List<RelativeLayout> startWorkoutButtons = new List<RelativeLayout>();

        // Last page
        private RelativeLayout exitDemoModeButton;
        private TextView exitDemoModeButtonText;

        /// <summary>
        /// Backing fields for the bound properties below. Each setter stores the value and then
        /// redraws, so the redraw runs on every assignment, including an assignment of false.
        /// </summary>
        private bool _finishedUpdatingAssets;
        private bool _finishedUpdatingFeatureText;
        private bool _finishedAddingMarketingFeatures;
        /// <summary>
        /// Null until ScreenHeight is first read, which then stores the display's real height in
        /// pixels here.
        /// </summary>
        private int? _screenHeight;
        /// <summary>
        /// Starts false, so on the standard layout the scroll hint is first painted white until the
        /// view model binds a different value.
        /// </summary>
        private bool _darkScrollForBenefitsText;

        #endregion

        #region Protected Overrides

        /// <summary>
        /// The layout inflated by the base class; it holds both the standard and the vault page
        /// sets that FindViews chooses between.
        /// </summary>
        protected override int LayoutResId => Resource.Layout.activity_retail_demo_mode_marketing;

        #endregion

        #region Public Properties

        /// <summary>
        /// Set to true when the footprint images are in the internal cache.
        /// This will trigger the header image and all footprint images to be
        /// displayed.
        /// </summary>
        public bool FinishedUpdatingAssets
        {
            get => _finishedUpdatingAssets;
            // Runs UpdateImages on every assignment. UpdateImages reads the view model's path
            // lists directly rather than this flag, so even assigning false applies whatever paths
            // are present at that moment.
            set
            {
                _finishedUpdatingAssets = value;
                UpdateImages();
            }
        }
        
        /// <summary>
        /// Returns true when all feature text has been retrieved and parsed.
        /// </summary>
        public bool FinishedUpdatingFeatureText
        {
            get => _finishedUpdatingFeatureText;
            // Any assignment re-reads the view model's feature titles and bodies and writes them
            // into the matching cards.
            set
            {
                _finishedUpdatingFeatureText = value;
                UpdateFeatureTitlesAndBodies();
            }
        }

        /// <summary>
        /// Returns true when all feature have been added (Vault, etc).
        /// </summary>
        public bool FinishedAddingMarketingFeatures
        {
            get => _finishedAddingMarketingFeatures;
            // Hides the cards beyond the final feature count and then recomputes the page heights,
            // because SetFeaturesPageHeight sizes the features page from that same count; the
            // heights set during SetupView used whatever count the view model held at that time.
            set
            {
                _finishedAddingMarketingFeatures = value;
                SetUnusedFeatureCardViewsInvisible();
                SetPageHeights();
            }
        }

        /// <summary>
        /// Real height of the default display in pixels, taken from GetRealMetrics, which reports
        /// the full display size without subtracting system bars. It is measured on first read and
        /// reused for the rest of the activity's life; page one is set to exactly this height.
        /// </summary>
        public int ScreenHeight
        {
            get
            {
                if (_screenHeight == null)
                {
                    var displayMetrics = new DisplayMetrics();
                    WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
                    _screenHeight = displayMetrics.HeightPixels;
                }

                return _screenHeight.Value;
            }
        }

        /// <summary>
        /// Passes straight through to the header background image. Before FindViews assigns
        /// backgroundImage, reading returns null and setting does nothing; the binding in SetupView
        /// is created after FindViews, so bound values reach the view.
        /// </summary>
        public ImageView.ScaleType HeaderBackgroundImageScaleType
        {
            get => backgroundImage?.GetScaleType();
            set => backgroundImage?.SetScaleType(value);
        }

        /// <summary>
        /// Returns true if the header/benefits text for this page should have dark greyish colors.
        /// </summary>
        public bool DarkScrollForBenefitsText
        {
            get => _darkScrollForBenefitsText;
            set
            {
                // Skips repainting when the value is unchanged; SetupView paints the initial
                // colours.
                if (_darkScrollForBenefitsText == value) return;
                _darkScrollForBenefitsText = value;
                // The repaint uses the field just stored. On the mirror layout the colours are
                // fixed, so a new value only changes the standard layout.
                UpdateScrollIndicatorUI();
            }
        }

        #endregion

        /// <summary>
        /// Order matters here: the layout choice and FindViews must come before any step that
        /// dereferences a view field, and the bindings come last because their target setters call
        /// UpdateImages, UpdateFeatureTitlesAndBodies and SetPageHeights, which use those fields.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            ChangeToVaultLayoutIfNeeded();
            FindViews();

            SetViewText();
            SetViewImagesForPageFour();
            SetPageHeights();
            UpdateScrollIndicatorUI();

            // Converts the view model's scale-type value into the Android ImageView.ScaleType that
            // is set on the header background.
            var scaleTypeConverter = new ImageScaleTypeConverter();
            var bindingSet = this.CreateBindingSet<RetailDemoModeMarketingView, RetailDemoModeMarketingViewModel>();
            // Each bound flag lands in one of the setters above, which redraws the matching part
            // of the page.
            bindingSet.Bind(this).For(x => x.FinishedUpdatingAssets).To(vm => vm.FinishedUpdatingAssets);
            bindingSet.Bind(this).For(x => x.FinishedUpdatingFeatureText).To(vm => vm.FinishedUpdatingFeatureText);
            bindingSet.Bind(this).For(x => x.FinishedAddingMarketingFeatures).To(vm => vm.FinishedAddingMarketingFeatures);
            bindingSet.Bind(this).For(x => x.HeaderBackgroundImageScaleType).To(vm => vm.HeaderBackgroundImageScaleType).WithConversion(scaleTypeConverter);
            bindingSet.Bind(this).For(x => x.DarkScrollForBenefitsText).To(vm => vm.DarkScrollForBenefitsText);
            // ClickEvent from MvxBindingHelpers routes a view's click to a command on the view
            // model.
            bindingSet.Bind(videoPlayButton).For(MvxBindingHelpers.ClickEvent(videoPlayButton)).To(vm => vm.PlayVideoButtonTap);
            // The start-workout buttons and the nine workout-type images are all bound to the same
            // StartWorkoutButtonTap command, so tapping a workout tile fires exactly what its
            // button fires.
            startWorkoutButtons.DoForEach(x => bindingSet.Bind(x).For(MvxBindingHelpers.ClickEvent(x)).To(vm => vm.StartWorkoutButtonTap), false);
            workoutTypeImages.DoForEach(x => bindingSet.Bind(x).For(MvxBindingHelpers.ClickEvent(x)).To(vm => vm.StartWorkoutButtonTap), false);
            bindingSet.Bind(exitDemoModeButton).For(MvxBindingHelpers.ClickEvent(exitDemoModeButton)).To(vm => vm.ExitDemoModeButtonTap);

            // None of the bindings above take effect until Apply builds them.
            bindingSet.Apply();
        }

        #region Setup View

        /// <summary>
        /// Both layouts are present in the inflated view. A strength mirror keeps the vault layout
        /// and removes the standard one from layout with Gone; every other device does the reverse.
        /// </summary>
        private void ChangeToVaultLayoutIfNeeded()
        {
            retailDemoModeLayout = FindViewById<LinearLayout>(Resource.Id.RetailDemoModeLayout);
            retailDemoModeVaultLayout = FindViewById<LinearLayout>(Resource.Id.RetailDemoModeVaultLayout);

            if (ViewModel.IsStrengthMirror)
            {
                retailDemoModeLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                retailDemoModeVaultLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each field is looked up in the layout chosen for the device, and each conditional picks
        /// the vault resource ID when IsStrengthMirror is true. Lookups with no vault counterpart
        /// use one ID for both layouts. This must run before SetViewText, SetViewImagesForPageFour
        /// and the bindings, which dereference these fields; for the mirror it ends by resizing
        /// views for that layout.
        /// </summary>
        private void FindViews()
        {
            // Page One

            backgroundImage = !ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeBackgroundImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultBackgroundImage);

            headerTitle = !ViewModel.IsStrengthMirror
                ? FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.RetailDemoModeHeaderTitle)
                : FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.RetailDemoModeVaultHeaderTitle);

            headerBody = !ViewModel.IsStrengthMirror
                ? FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.RetailDemoModeHeaderBody)
                : FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.RetailDemoModeVaultHeaderBody);

            headerScrollText = !ViewModel.IsStrengthMirror
                ? FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.RetailDemoModeSrcollIndicatorText)
                : FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.RetailDemoModeVaultSrcollIndicatorText);

            headerScrollImage = !ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeSrcollIndicatorImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultSrcollIndicatorImage);

            videoPlayButton = !ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModePlayButton)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultPlayButton);

            // Page Two

            retailDemoFeaturesSectionOne = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.RetailDemoModeFeaturesSectionOneParent);
            // The five feature card containers use a single ID each with no vault alternative;
            // SetUnusedFeatureCardViewsInvisible later hides them by feature count.
            retailDemoFeaturesSectionTwo = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.RetailDemoModeFeaturesSectionTwoParent);
            retailDemoFeaturesSectionThree = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.RetailDemoModeFeaturesSectionThreeParent);
            retailDemoFeaturesSectionFour = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.RetailDemoModeFeaturesSectionFourParent);
            retailDemoFeaturesSectionFive = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.RetailDemoModeFeaturesSectionFiveParent);

            // Titles, bodies and images are each added one to five in the same order, so their
            // list positions stay aligned with each other and with the card numbering.
            featureTitles.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionOneTitle)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionOneTitle));
            featureTitles.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionTwoTitle)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionTwoTitle));
            featureTitles.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionThreeTitle)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionThreeTitle));
            featureTitles.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionFourTitle)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionFourTitle));
            featureTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionFiveTitle));

            featureBodies.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionOneBody)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionOneBody));
            featureBodies.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionTwoBody)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionTwoBody));
            featureBodies.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionThreeBody)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionThreeBody));
            featureBodies.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionFourBody)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultFeaturesSectionFourBody));
            featureBodies.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeFeaturesSectionFiveBody));

            featureImages.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeFeaturesSectionOneImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultFeaturesSectionOneImage));
            featureImages.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeFeaturesSectionTwoImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultFeaturesSectionTwoImage));
            featureImages.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeFeaturesSectionThreeImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultFeaturesSectionThreeImage));
            featureImages.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeFeaturesSectionFourImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultFeaturesSectionFourImage));
            featureImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeFeaturesSectionFiveImage));

            // Page Three

            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutTwo)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultStartWorkoutTwo));
            // Buttons are added in the order two, five, three, four, six, seven, one, eight, nine
            // rather than numerically. Every entry gets the same click command and the same
            // resizing, so the order has no effect in the code here.
            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutFive)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultStartWorkoutFive));
            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutThree)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultStartWorkoutThree));
            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutFour)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultStartWorkoutFour));
            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutSix)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultStartWorkoutSix));
            startWorkoutButtons.Add(FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutSeven));
            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutOne)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaultStartWorkoutOne));
            startWorkoutButtons.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutEight)
                : FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeVaulStartWorkoutEight));
            startWorkoutButtons.Add(FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeStartWorkoutNine));

            trainerTitle = !ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeTrainersCellTitle)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultTrainersCellTitle);

            trainerBody = !ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeTrainersCellBody)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultTrainersCellBody);

            trainerImage = !ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeTrainersCellImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultTrainersCellImage);

            // Page Four

            workoutExperienceSectionTitle = !ViewModel.IsStrengthMirror
                ? FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceTitle)
                : FindViewById<TextView>(Resource.Id.RetailDemoModeVaultWorkoutExperienceTitle);

            // Each workout-experience section is found by its container ID, and then its logo,
            // title and body are found inside it by IDs shared across all six sections, so the
            // container scopes each search. The container is looked up again for every field.
            workoutExperienceSectionOneLogo = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceOne
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceOne)
                .FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionLogo);
            workoutExperienceSectionOneTitle = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceOne
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceOne)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionTitle);
            workoutExperienceSectionOneBody = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceOne
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceOne)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionBody);

            workoutExperienceSectionTwoLogo = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceTwo
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceTwo)
                .FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionLogo);
            workoutExperienceSectionTwoTitle = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceTwo
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceTwo)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionTitle);
            workoutExperienceSectionTwoBody = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceTwo
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceTwo)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionBody);

            workoutExperienceSectionThreeLogo = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceThree
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceThree)
                .FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionLogo);
            workoutExperienceSectionThreeTitle = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceThree
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceThree)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionTitle);
            workoutExperienceSectionThreeBody = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceThree
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceThree)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionBody);

            workoutExperienceSectionFourLogo = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceFour
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceFour)
                .FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionLogo);
            workoutExperienceSectionFourTitle = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceFour
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceFour)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionTitle);
            workoutExperienceSectionFourBody = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceFour
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceFour)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionBody);

            workoutExperienceSectionFiveLogo = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceFive
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceFive)
                .FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionLogo);
            workoutExperienceSectionFiveTitle = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceFive
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceFive)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionTitle);
            workoutExperienceSectionFiveBody = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceFive
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceFive)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionBody);

            workoutExperienceSectionSixLogo = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceSix
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceSix)
                .FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionLogo);
            workoutExperienceSectionSixTitle = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceSix
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceSix)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionTitle);
            workoutExperienceSectionSixBody = FindViewById(!ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeWorkoutExperienceSix
                    : Resource.Id.RetailDemoModeVaultWorkoutExperienceSix)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutExperienceSectionBody);

            // Page five

            workoutTypesTitle = FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesTitle);
            workoutTypesBody = FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesBody);

            // Only the first workout-type image has a vault alternative; images two to nine use
            // the same IDs in both layouts.
            workoutTypeImages.Add(!ViewModel.IsStrengthMirror
                ? FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesOneImage)
                : FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultWorkoutTypesOneImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesTwoImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesThreeImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesFourImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesFiveImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesSixImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesSevenImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesEightImage));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.RetailDemoModeWorkoutTypesNineImage));

            // Exit Demo Mode Button

            exitDemoModeButton = FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeVaultExitDemoModeContainer
                    : Resource.Id.RetailDemoModeExitDemoModeContainer)
                .FindViewById<RelativeLayout>(Resource.Id.RetailDemoModeExitDemoModeButton);

            // The exit button and its text are both found inside the container for the current
            // layout, since both layouts use the same inner IDs. Here the conditional lists the
            // vault ID first, the reverse of the other lookups, with the same effect.
            exitDemoModeButtonText = FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror
                    ? Resource.Id.RetailDemoModeVaultExitDemoModeContainer
                    : Resource.Id.RetailDemoModeExitDemoModeContainer)
                .FindViewById<TextView>(Resource.Id.RetailDemoModeExitDemoButtonText);

            // Workout-type captions exist only for the mirror layout, so workoutTypeTitles stays
            // empty otherwise. The resize runs last because it needs videoPlayButton,
            // startWorkoutButtons and all six experience sections to have been found already.
            if (ViewModel.IsStrengthMirror)
            {
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesOneText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesTwoText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesThreeText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesFourText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesFiveText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesSixText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesSevenText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesEightText));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.RetailDemoModeWorkoutTypesNineText));

                ChangeViewSizesForMirror();
            }
        }

        /// <summary>
        /// The mirror layout always uses a fixed dark text colour and a black tint on the arrow
        /// image; the standard layout switches between gray and white on the bound flag. The
        /// Multiply filter scales the image's colours by the chosen colour, so white leaves the
        /// image unchanged and gray darkens it. Null-conditional calls make this a no-op before
        /// FindViews.
        /// </summary>
        private void UpdateScrollIndicatorUI()
        {
            if (ViewModel.IsStrengthMirror)
            {
                headerScrollText?.SetTextColor(Colors.Named2E3134.ToNative());
                headerScrollImage?.SetColorFilter(Color.Black, PorterDuff.Mode.Multiply);
            }
            else
            {
                headerScrollText?.SetTextColor(_darkScrollForBenefitsText ? Color.Gray : Color.White);
                headerScrollImage?.SetColorFilter(_darkScrollForBenefitsText ? Color.Gray : Color.White, PorterDuff.Mode.Multiply);
            }
        }

        /// <summary>
        /// Sets the text that does not depend on downloaded content: fixed strings first, then the
        /// mirror's workout-type captions, then the header and experience texts chosen by console
        /// type.
        /// </summary>
        private void SetViewText()
        {
            headerScrollText.Text = AppStrings.retail_demo_mode_scroll_for_more_benefits;

            workoutTypesTitle.Text = AppStrings.retail_demo_mode_marketing_workout_types_title;
            workoutTypesBody.Text = AppStrings.retail_demo_mode_marketing_workout_types_body;

            trainerTitle.Text = AppStrings.retail_demo_mode_marketing_feature_trainer_header;
            trainerBody.Text = AppStrings.retail_demo_mode_marketing_feature_trainer_body;

            workoutExperienceSectionTitle.Text = ViewModel.IsStrengthMirror
                ? AppStrings.retail_demo_mode_experience_title_mirror
                : AppStrings.retail_demo_mode_experience_title;

            // The exit label is upper-cased in code with ToUpper, which uses the current culture,
            // rather than in the layout.
            exitDemoModeButtonText.Text = AppStrings.retail_demo_mode_marketing_exit_demo_mode.ToUpper();

            // Each caption slot is chosen by casting a RDMStrengthMirrorWorkoutType member to int.
            // Those members' values must therefore be indexes within the nine captions added in
            // FindViews, and in the same order as the caption views.
            if (ViewModel.IsStrengthMirror)
            {
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.BodyConceptEnergize].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_one;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.Pilates].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_two;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.Boxing].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_three;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.Yoga].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_four;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.HIIT].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_five;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.Stretching].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_six;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.JumpBoard].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_seven;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.Meditation].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_eight;
                workoutTypeTitles[(int)RDMStrengthMirrorWorkoutType.BarreFlow].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_nine;
            }

            SetConsoleSpecificViewText();
        }

        /// <summary>
        /// Applies the vault dimension resources to the play button, to each start-workout button
        /// and to the six experience sections. It is only called from FindViews when
        /// IsStrengthMirror is true.
        /// </summary>
        private void ChangeViewSizesForMirror()
        {
            ChangesButtonTextAndIconSize(videoPlayButton.Id, true);

            foreach (var button in startWorkoutButtons)
            {
                ChangesButtonTextAndIconSize(button.Id);
            }

            ChangeWorkoutExperienceSectionForMirror(workoutExperienceSectionOneLogo, workoutExperienceSectionOneTitle, workoutExperienceSectionOneBody);
            ChangeWorkoutExperienceSectionForMirror(workoutExperienceSectionTwoLogo, workoutExperienceSectionTwoTitle, workoutExperienceSectionTwoBody);
            ChangeWorkoutExperienceSectionForMirror(workoutExperienceSectionThreeLogo, workoutExperienceSectionThreeTitle, workoutExperienceSectionThreeBody);
            ChangeWorkoutExperienceSectionForMirror(workoutExperienceSectionFourLogo, workoutExperienceSectionFourTitle, workoutExperienceSectionFourBody);
            ChangeWorkoutExperienceSectionForMirror(workoutExperienceSectionFiveLogo, workoutExperienceSectionFiveTitle, workoutExperienceSectionFiveBody);
            ChangeWorkoutExperienceSectionForMirror(workoutExperienceSectionSixLogo, workoutExperienceSectionSixTitle, workoutExperienceSectionSixBody);
        }

        /// <summary>
        /// Finds the button again by its ID, then looks inside it for the vault text view, whose ID
        /// differs between the video button and the workout buttons. If that text view is missing,
        /// the button is left unchanged. Sizes are set in pixels because GetDimension returns the
        /// dimension already converted to pixels. The image resize applies only to the video
        /// button.
        /// </summary>
        private void ChangesButtonTextAndIconSize(int id, bool isVideoPlayButton = false)
        {
            var button = FindViewById<RelativeLayout>(id);

            var infoButtonText = button.FindViewById<TextView>(isVideoPlayButton
                ? Resource.Id.RetailDemoModeVaultPageTwoPlayVideoButtonText
                : Resource.Id.RetailDemoModeVaultStartWorkoutButtonText);

            if (infoButtonText == null) return;

            infoButtonText.Text = isVideoPlayButton
                ? AppStrings.retail_demo_mode_watch_preview_button
                : AppStrings.retail_demo_mode_start_demo_workout_button;
            infoButtonText.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_infobutton_text_size));

            if (!isVideoPlayButton)
                return;

            // Any exception while resizing the play image, for example when the image view is not
            // found, is caught and ignored, so the text changes above are kept and setup
            // continues.
            try
            {
                var playButtonImage = button.FindViewById<ImageView>(Resource.Id.RetailDemoModeVaultPageTwoPlayVideoButtonImage);
                playButtonImage.LayoutParameters.Width = (int)Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_play_button_width);
                playButtonImage.LayoutParameters.Height = (int)Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_play_button_height);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Resizes one experience section for the mirror. The icon becomes a square from a single
        /// size resource, and the title and body get pixel text sizes. The body gets a new top
        /// margin only when its layout parameters are RelativeLayout ones. Reassigning the body's
        /// LayoutParameters makes the view request a new layout with the changed margin.
        /// </summary>
        private void ChangeWorkoutExperienceSectionForMirror(ImageView icon, TextView title, TextView body)
        {
            icon.LayoutParameters.Width = (int)Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_workout_experience_icon_size);
            icon.LayoutParameters.Height = (int)Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_workout_experience_icon_size);

            title.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_workout_experience_title_size));
            body.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_workout_experience_body_size));

            if (body.LayoutParameters is RelativeLayout.LayoutParams layoutParams)
            {
                layoutParams.TopMargin = (int)Resources.GetDimension(Resource.Dimension.retail_demo_mode_vault_workout_experience_body_top_margin);
                body.LayoutParameters = layoutParams;
            }
        }

        /// <summary>
        /// Picks the six experience icons by console type. Bike, BikePlus, Pursue4 and the three
        /// Prive types share one set, and RowerStandard differs from that set only in the fifth
        /// icon. Any console type not listed leaves the icons as they are in the layout.
        /// </summary>
        private void SetViewImagesForPageFour()
        {
            switch (ViewModel.CurrentConsoleType)
            {
                case ConsoleType.Treadmill:
                case ConsoleType.TreadmillMinimum:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.retail_demo_mode_captivating_immersive);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.retail_demo_mode_responsive);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.retail_demo_mode_coach_advice);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.retail_demo_mode_register_and_track);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.retail_demo_mode_aspiring);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.retail_demo_mode_global_thriving_community);
                    break;
                case ConsoleType.Bike:
                case ConsoleType.BikePlus:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.retail_demo_mode_aspiring);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.retail_demo_mode_register_and_track);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.retail_demo_mode_passionate_and_certified);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.retail_demo_mode_global_thriving_community);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.retail_demo_mode_innovative);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.retail_demo_mode_coach_advice);
                    break;
                case ConsoleType.RowerStandard:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.retail_demo_mode_aspiring);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.retail_demo_mode_register_and_track);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.retail_demo_mode_passionate_and_certified);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.retail_demo_mode_global_thriving_community);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.retail_demo_mode_motivation);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.retail_demo_mode_coach_advice);
                    break;
                case ConsoleType.Pursue4:
                case ConsoleType.Prive3X:
                case ConsoleType.Prive4:
                case ConsoleType.Prive6:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.retail_demo_mode_aspiring);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.retail_demo_mode_register_and_track);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.retail_demo_mode_passionate_and_certified);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.retail_demo_mode_global_thriving_community);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.retail_demo_mode_innovative);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.retail_demo_mode_coach_advice);
                    break;
                case ConsoleType.Mirror:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.retail_demo_mode_captivating_immersive);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.retail_demo_mode_lively);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.retail_demo_mode_expert_led_anywhere);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.retail_demo_mode_responsive_mirror);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.retail_demo_mode_chat_based);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.retail_demo_mode_register_and_track_mirror);
                    break;
            }
        }

        /// <summary>
        /// Sets the header and the six experience titles and bodies from the string set for the
        /// console type, grouping console types the same way as SetViewImagesForPageFour. For an
        /// unlisted type these views keep their layout text. The mirror reuses the experience title
        /// string as its header title.
        /// </summary>
        private void SetConsoleSpecificViewText()
        {
            switch (ViewModel.CurrentConsoleType)
            {
                case ConsoleType.Treadmill:
                case ConsoleType.TreadmillMinimum:
                    headerTitle.Text = AppStrings.retail_demo_mode_marketing_header_title_treadmill;
                    headerBody.Text = AppStrings.retail_demo_mode_marketing_header_body_treadmill;
                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_experience_tread_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_experience_tread_section_one_body;
                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_experience_tread_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_experience_tread_section_two_body;
                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_experience_tread_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_experience_tread_section_three_body;
                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_experience_tread_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_experience_tread_section_four_body;
                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_experience_tread_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_experience_tread_section_five_body;
                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_experience_tread_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_experience_tread_section_six_body;
                    break;
                case ConsoleType.Bike:
                case ConsoleType.BikePlus:
                    headerTitle.Text = AppStrings.retail_demo_mode_marketing_header_title_bike;
                    headerBody.Text = AppStrings.retail_demo_mode_marketing_header_body_bike;
                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_experience_bike_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_experience_bike_section_one_body;
                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_experience_bike_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_experience_bike_section_two_body;
                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_experience_bike_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_experience_bike_section_three_body;
                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_experience_bike_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_experience_bike_section_four_body;
                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_experience_bike_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_experience_bike_section_five_body;
                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_experience_bike_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_experience_bike_section_six_body;
                    break;
                case ConsoleType.RowerStandard:
                    headerTitle.Text = AppStrings.retail_demo_mode_marketing_header_title_rower;
                    headerBody.Text = AppStrings.retail_demo_mode_marketing_header_body_rower;
                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_experience_rower_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_experience_rower_section_one_body;
                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_experience_rower_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_experience_rower_section_two_body;
                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_experience_rower_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_experience_rower_section_three_body;
                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_experience_rower_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_experience_rower_section_four_body;
                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_experience_rower_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_experience_rower_section_five_body;
                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_experience_rower_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_experience_rower_section_six_body;
                    break;
                case ConsoleType.Pursue4:
                case ConsoleType.Prive3X:
                case ConsoleType.Prive4:
                case ConsoleType.Prive6:
                    headerTitle.Text = AppStrings.retail_demo_mode_marketing_header_title_elliptical;
                    headerBody.Text = AppStrings.retail_demo_mode_marketing_header_body_elliptical;
                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_experience_elliptical_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_experience_elliptical_section_one_body;
                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_experience_elliptical_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_experience_elliptical_section_two_body;
                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_experience_elliptical_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_experience_elliptical_section_three_body;
                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_experience_elliptical_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_experience_elliptical_section_four_body;
                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_experience_elliptical_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_experience_elliptical_section_five_body;
                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_experience_elliptical_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_experience_elliptical_section_six_body;
                    break;
                case ConsoleType.Mirror:
                    headerTitle.Text = AppStrings.retail_demo_mode_experience_title;
                    headerBody.Text = AppStrings.strength_mirror_demo_mode_marketing_one_body;
                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_experience_mirror_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_experience_mirror_section_one_body;
                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_experience_mirror_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_experience_mirror_section_two_body;
                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_experience_mirror_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_experience_mirror_section_three_body;
                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_experience_mirror_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_experience_mirror_section_four_body;
                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_experience_mirror_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_experience_mirror_section_five_body;
                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_experience_mirror_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_experience_mirror_section_six_body;
                    break;
            }
        }

        /// <summary>
        /// Hides cards from the fifth downward while the feature count is below each threshold, so
        /// the first count cards stay. With three features: 3 &lt; 5 hides card five, 3 &lt; 4
        /// hides card four, and 3 &lt; 3 is false, so cards one to three remain. Zero features
        /// hides all five cards, and five or more hides none. Cards are only ever set to Gone here,
        /// never back to visible.
        /// </summary>
        private void SetUnusedFeatureCardViewsInvisible()
        {
            var marketingFeatureCount = ViewModel.MarketingFeatures.Count;

            if (marketingFeatureCount < FeaturesMaxCount)
                retailDemoFeaturesSectionFive.Visibility = ViewStates.Gone;
            if (marketingFeatureCount < FeaturesMaxCount - 1)
                retailDemoFeaturesSectionFour.Visibility = ViewStates.Gone;
            if (marketingFeatureCount < FeaturesMaxCount - 2)
                retailDemoFeaturesSectionThree.Visibility = ViewStates.Gone;
            if (marketingFeatureCount < FeaturesMaxCount - 3)
                retailDemoFeaturesSectionTwo.Visibility = ViewStates.Gone;
            if (marketingFeatureCount < FeaturesMaxCount - 4)
                retailDemoFeaturesSectionOne.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Page one is set to one full screen height. Page four is set to a full screen, or 66
        /// percent of one on the mirror; for a 1920 px screen that is (int)(1920 * 0.66) = 1267.
        /// This runs during SetupView and again once all marketing features have been added, so the
        /// features page is recomputed with the final count. The page views are looked up again on
        /// every call.
        /// </summary>
        private void SetPageHeights()
        {
            pageOne = FindViewById(!ViewModel.IsStrengthMirror
                ? Resource.Id.RetailDemoModePageOne
                : Resource.Id.RetailDemoModeVaultPageOne);

            pageOne.LayoutParameters.Height = ScreenHeight;

            SetFeaturesPageHeight();

            pageFour = FindViewById(Resource.Id.RetailDemoModePageFour);

            if (pageFour?.LayoutParameters != null)
            {
                pageFour.LayoutParameters.Height = (int)(ScreenHeight * (ViewModel.IsStrengthMirror ? 0.66 : 1));
            }
        }

        /// <summary>
        /// The gap space allows two divider heights for each gap between consecutive features;
        /// Math.Max keeps it at zero rather than negative when there are no features. With a 16 px
        /// divider, 3 features and a 1920 px screen, the gap space is 16 * 2 * 2 = 64. The standard
        /// layout then gives (1920 * 3 + 64) / 1 = 5824 px, and the mirror gives (5760 + 64) / 3 =
        /// 1941.33, cast to 1941 px. With no features the height is zero.
        /// </summary>
        private void SetFeaturesPageHeight()
        {
            var dividerHeightDp = Resources.GetDimensionPixelSize(Resource.Dimension.spacing_8);
            var dividerMultiplier = 2;
            var featuresDividerSpace = dividerHeightDp * dividerMultiplier * (Math.Max(ViewModel.MarketingFeatures.Count, 1) - 1);

            pageTwo = FindViewById(!ViewModel.IsStrengthMirror
                ? Resource.Id.RetailDemoModePageTwoScrollView
                : Resource.Id.RetailDemoModeVaultPageTwoScrollView);

            var rdmScreenRatio = ViewModel.IsStrengthMirror ? RdmMirrorFeaturesOnScreen : RdmFeaturesOnScreen;
            // The division is done in double arithmetic before the cast to int, so any fraction is
            // dropped rather than rounded.
            var secondPageHeightPx = (int) ((ScreenHeight * ViewModel.MarketingFeatures.Count + featuresDividerSpace) / rdmScreenRatio);
            pageTwo.LayoutParameters.Height = secondPageHeightPx;
        }

        #endregion

        #region Binding

        /// <summary>
        /// Applies each group of cached image paths only when its list has at least one entry and
        /// no more entries than the group has slots; otherwise that group keeps its current images.
        /// Paths are parsed as Android URIs and set directly on the image views. The header uses
        /// only the first path, and with a limit of one the trainer loop sets the single trainer
        /// image. Feature and workout-type paths fill their slots by index, so fewer paths leave
        /// the later slots unchanged.
        /// </summary>
        private void UpdateImages()
        {
            var footprintHeaderImagePaths = ViewModel.ImagePathsMarketingHeader.Value;
            if (footprintHeaderImagePaths.CountSafe() > 0 && footprintHeaderImagePaths.Count <= HeaderImagesMaxCount)
            {
                backgroundImage.SetImageURI(global::Android.Net.Uri.Parse(footprintHeaderImagePaths.First()));
            }

            var footprintFeaturesImagePaths = ViewModel.ImagePathsFeatures.Value;
            if (footprintFeaturesImagePaths.CountSafe() > 0 && footprintFeaturesImagePaths.Count <= FeaturesMaxCount)
            {
                for (var i = 0; i < footprintFeaturesImagePaths.Count; i++)
                {
                    featureImages[i].SetImageURI(global::Android.Net.Uri.Parse(footprintFeaturesImagePaths[i]));
                }
            }

            var footprintTrainersImagePaths = ViewModel.ImagePathsTrainers.Value;
            if (footprintTrainersImagePaths.CountSafe() > 0 && footprintTrainersImagePaths.Count <= TrainersImagesMaxCount)
            {
                for (var i = 0; i < footprintTrainersImagePaths.Count; i++)
                {
                    trainerImage.SetImageURI(global::Android.Net.Uri.Parse(footprintTrainersImagePaths[i]));
                }
            }

            var footprintWorkoutTypesImagePaths = ViewModel.ImagePathsWorkoutTypes.Value;
            if (footprintWorkoutTypesImagePaths.CountSafe() > 0 && footprintWorkoutTypesImagePaths.Count <= WorkoutTypesImagesMaxCount)
            {
                for (var i = 0; i < footprintWorkoutTypesImagePaths.Count; i++)
                {
                    workoutTypeImages[i].SetImageURI(global::Android.Net.Uri.Parse(footprintWorkoutTypesImagePaths[i]));
                }
            }
        }

        /// <summary>
        /// Titles and bodies are checked separately. Each list is written only when it is non-null
        /// and holds one to five entries, so titles can be updated while bodies are skipped, or the
        /// reverse. Entry i goes into card i.
        /// </summary>
        private void UpdateFeatureTitlesAndBodies()
        {
            var titles = ViewModel.FeatureTitles.Value;
            if (titles != null && titles.Count > 0 && titles.Count <= FeaturesMaxCount)
            {
                for (var i = 0; i < titles.Count; i++)
                {
                    featureTitles[i].Text = titles[i];
                }
            }

            var bodies = ViewModel.FeatureBodies.Value;
            if (bodies != null && bodies.Count > 0 && bodies.Count <= FeaturesMaxCount)
            {
                for (var i = 0; i < bodies.Count; i++)
                {
                    featureBodies[i].Text = bodies[i];
                }
            }
        }

        /// <summary>
        /// Releases the found views once; the flag checked at the top and set at the bottom makes
        /// any later call return at once. Single views are replaced by what DisposeSafe returns.
        /// The lists are disposed item by item, then cleared and set to null. Image views are
        /// handled last, in CleanUpBitmapImageViews.
        /// </summary>
        private void CleanUpViews()
        {
            if (viewsCleanedUp) return;

            retailDemoModeLayout = retailDemoModeLayout.DisposeSafe();
            retailDemoModeVaultLayout = retailDemoModeVaultLayout.DisposeSafe();

            // Page One
            pageOne = pageOne.DisposeSafe();

            // Page Two
            pageTwo = pageTwo.DisposeSafe();

            // Page Four
            pageFour = pageFour.DisposeSafe();

            headerTitle = headerTitle?.DisposeSafe();
            headerBody = headerBody?.DisposeSafe();
            headerScrollText = headerScrollText?.DisposeSafe();
            headerScrollImage = headerScrollImage?.DisposeSafe();
            videoPlayButton = videoPlayButton?.DisposeSafe();

            retailDemoFeaturesSectionOne = retailDemoFeaturesSectionOne?.DisposeSafe();
            retailDemoFeaturesSectionTwo = retailDemoFeaturesSectionTwo?.DisposeSafe();
            retailDemoFeaturesSectionThree = retailDemoFeaturesSectionThree?.DisposeSafe();
            retailDemoFeaturesSectionFour = retailDemoFeaturesSectionFour?.DisposeSafe();
            retailDemoFeaturesSectionFive = retailDemoFeaturesSectionFive?.DisposeSafe();

            trainerTitle = trainerTitle?.DisposeSafe();
            trainerBody = trainerBody?.DisposeSafe();

            workoutExperienceSectionTitle = workoutExperienceSectionTitle?.DisposeSafe();
            workoutExperienceSectionOneLogo = workoutExperienceSectionOneLogo?.DisposeSafe();
            workoutExperienceSectionOneTitle = workoutExperienceSectionOneTitle?.DisposeSafe();
            workoutExperienceSectionOneBody = workoutExperienceSectionOneBody?.DisposeSafe();
            workoutExperienceSectionTwoLogo = workoutExperienceSectionTwoLogo?.DisposeSafe();
            workoutExperienceSectionTwoTitle = workoutExperienceSectionTwoTitle?.DisposeSafe();
            workoutExperienceSectionTwoBody = workoutExperienceSectionTwoBody?.DisposeSafe();
            workoutExperienceSectionThreeLogo = workoutExperienceSectionThreeLogo?.DisposeSafe();
            workoutExperienceSectionThreeTitle = workoutExperienceSectionThreeTitle?.DisposeSafe();
            workoutExperienceSectionThreeBody = workoutExperienceSectionThreeBody?.DisposeSafe();
            workoutExperienceSectionFourLogo = workoutExperienceSectionFourLogo?.DisposeSafe();
            workoutExperienceSectionFourTitle = workoutExperienceSectionFourTitle?.DisposeSafe();
            workoutExperienceSectionFourBody = workoutExperienceSectionFourBody?.DisposeSafe();
            workoutExperienceSectionFiveLogo = workoutExperienceSectionFiveLogo?.DisposeSafe();
            workoutExperienceSectionFiveTitle = workoutExperienceSectionFiveTitle?.DisposeSafe();
            workoutExperienceSectionFiveBody = workoutExperienceSectionFiveBody?.DisposeSafe();
            workoutExperienceSectionSixLogo = workoutExperienceSectionSixLogo?.DisposeSafe();
            workoutExperienceSectionSixTitle = workoutExperienceSectionSixTitle?.DisposeSafe();
            workoutExperienceSectionSixBody = workoutExperienceSectionSixBody?.DisposeSafe();

            workoutTypesTitle = workoutTypesTitle?.DisposeSafe();
            workoutTypesBody = workoutTypesBody?.DisposeSafe();

            exitDemoModeButton = exitDemoModeButton?.DisposeSafe();
            exitDemoModeButtonText = exitDemoModeButtonText?.DisposeSafe();

            // Feature images are not released in this block; they go with the other image views in
            // CleanUpBitmapImageViews.
            featureTitles?.DoForEach(x => x.Dispose());
            featureTitles?.Clear();
            featureTitles = null;
            featureBodies?.DoForEach(x => x.Dispose());
            featureBodies?.Clear();
            featureBodies = null;

            // Page five
            startWorkoutButtons?.DoForEach(x => x.Dispose());
            startWorkoutButtons?.Clear();
            startWorkoutButtons = null;
            workoutTypeTitles?.DoForEach(x => x.Dispose());
            workoutTypeTitles?.Clear();
            workoutTypeTitles = null;

            // Image views, including the background and trainer images that are not handled above,
            // go through the bitmap cleanup instead of DisposeSafe.
            CleanUpBitmapImageViews();

            viewsCleanedUp = true;
        }

        /// <summary>
        /// Each image view goes through CleanUpBitmapImageView. The two single fields take its
        /// return value, while the two lists are processed item by item, then cleared and set to
        /// null.
        /// </summary>
        private void CleanUpBitmapImageViews()
        {
            backgroundImage = backgroundImage?.CleanUpBitmapImageView();
            trainerImage = trainerImage?.CleanUpBitmapImageView();

            featureImages?.DoForEach(x => x.CleanUpBitmapImageView());
            featureImages?.Clear();
            featureImages = null;

            workoutTypeImages?.DoForEach(x => x.CleanUpBitmapImageView());
            workoutTypeImages?.Clear();
            workoutTypeImages = null;
        }

        /// <summary>
        /// Runs the base cleanup first and then releases this activity's view fields. Because of
        /// the guard in CleanUpViews, any repeated call skips the view release.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            CleanUpViews();
        }

        #endregion
    }
}
