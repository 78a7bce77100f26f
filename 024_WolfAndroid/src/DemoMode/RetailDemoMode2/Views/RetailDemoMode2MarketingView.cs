/*
 * Shows a scrolling retail demo marketing screen in one of two layout variants, picked by the view
 * model's IsStrengthMirror flag, and fills it with console-specific text, logos and images.
 * SetupView runs a fixed sequence: hide the other variant, cache every view, set text and logos,
 * size pages to the screen height, wire the settings popup, then bind view-model values to
 * properties of this activity. Those property setters act as triggers that copy feature text,
 * collapse extra feature cards, resize pages or recolour the scroll hint. Taps go to view-model
 * commands, and CleanUp disposes the cached views once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Wolf.Android.Converters;
using Wolf.Android.Views;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.RetailDemo.ViewModels;
using Pelrenia.Core;
using Splat;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using Android.Util;
using AndroidX.AppCompat.View.Menu;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Android.Views;
using fenreVio.Extensions.Android;
using fenreVio.Extensions;
using fenreVio.Collections;
using Wolf.Android.Util;
using Uri = Android.Net.Uri;

namespace Wolf.Android.DemoMode.RetailDemoMode2.Views
{
    /// <summary>
    /// Listing keyboard, orientation and screen-size changes in ConfigurationChanges tells Android
    /// that the activity handles them itself, so it is not torn down and rebuilt and its cached
    /// views stay in place. ScreenOrientation.Behind makes it take the orientation of the activity
    /// below it in the stack.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Behind)]
    public class RetailDemoMode2MarketingView : BaseActivity<RetailDemoMode2MarketingViewModel>, MenuBuilder.ICallback
    {
        /// <summary>
        /// One layout resource holds both the standard and the strength mirror variants side by
        /// side; ChangeToVaultLayoutIfNeeded collapses whichever one is not shown.
        /// </summary>
        protected override int LayoutResId => Resource.Layout.activity_retail_demo_mode_2_marketing;

        /// <summary>
        /// Set at the end of CleanUpViews so that a second CleanUp call returns at once instead of
        /// disposing the same views again.
        /// </summary>
        bool viewsCleanedUp;
        LinearLayout retailDemoModeLayout;
        LinearLayout retailDemoModeVaultLayout;
        /// <summary>
        /// pageOne, pageTwo and pageFour are looked up afresh on every call to SetPageHeights and
        /// SetFeaturesPageHeight rather than in FindViews.
        /// </summary>
        View pageOne;
        ImageView backgroundImage;
        TextView headerTitle;
        TextView headerBody;
        TextView headerScrollText;
        ImageView headerScrollImage;
        RelativeLayout videoPlayButton;
        View pageTwo;
        /// <summary>
        /// After FindViews each feature list holds five entries, one per feature card in card
        /// order. UpdateImages and UpdateFeatureTitlesAndBodies index them directly by feature
        /// position, so they must stay at least FeaturesMaxCount long.
        /// </summary>
        List<TextView> featureTitles = new List<TextView>();
        List<TextView> featureBodies = new List<TextView>();
        List<ImageView> featureImages = new List<ImageView>();
        /// <summary>
        /// The five feature card containers use the same ids in both variants;
        /// SetUnusedFeatureCardViewsInvisible collapses the trailing cards that have no feature
        /// behind them.
        /// </summary>
        CardView retailDemoFeaturesSectionOne;
        CardView retailDemoFeaturesSectionTwo;
        CardView retailDemoFeaturesSectionThree;
        CardView retailDemoFeaturesSectionFour;
        CardView retailDemoFeaturesSectionFive;
        TextView trainerTitle;
        TextView trainerBody;
        ImageView trainerImage;
        View pageFour;
        /// <summary>
        /// These three views swap visibility in FindViews: the mirror variant shows the extra
        /// section and drops both spacers, the standard variant hides the section and shows the
        /// spacers.
        /// </summary>
        View pageFourSectionFour;
        View pageFourSecondRowLeftSpacer;
        View pageFourSecondRowRightSpacer;
        /// <summary>
        /// Six logo, title and body triples, each taken from inside one repeated key-feature
        /// container, so the inner ids are shared and only the container id differs from slot to
        /// slot.
        /// </summary>
        TextView workoutExperienceSectionTitle;
        ImageView workoutExperienceSectionOneLogo;
        TextView workoutExperienceSectionOneTitle;
        TextView workoutExperienceSectionOneBody;
        ImageView workoutExperienceSectionTwoLogo;
        TextView workoutExperienceSectionTwoTitle;
        TextView workoutExperienceSectionTwoBody;
        ImageView workoutExperienceSectionThreeLogo;
        TextView workoutExperienceSectionThreeTitle;
        TextView workoutExperienceSectionThreeBody;
        ImageView workoutExperienceSectionFourLogo;
        TextView workoutExperienceSectionFourTitle;
        TextView workoutExperienceSectionFourBody;
        ImageView workoutExperienceSectionFiveLogo;
        TextView workoutExperienceSectionFiveTitle;
        TextView workoutExperienceSectionFiveBody;
        ImageView workoutExperienceSectionSixLogo;
        TextView workoutExperienceSectionSixTitle;
        TextView workoutExperienceSectionSixBody;
        TextView workoutTypesTitle;
        TextView workoutTypesBody;
        /// <summary>
        /// All nine workout type images are bound to the start-workout command. workoutTypeTitles
        /// is only filled for the mirror variant, which is also the only case in which SetViewText
        /// indexes it.
        /// </summary>
        List<ImageView> workoutTypeImages = new List<ImageView>();
        List<TextView> workoutTypeTitles = new List<TextView>();
        /// <summary>
        /// The settings button, its label and its popup anchor all come from one container; the
        /// popup is anchored to settingsButtonAnchor rather than to the button itself.
        /// </summary>
        RelativeLayout demoModeSettingsButton;
        TextView demoModeSettingsButtonText;
        TextView settingsButtonAnchor;

        /// <summary>
        /// startWorkoutButtons ends up with two buttons, which are relabelled and bound to the
        /// start-workout command; startWorkoutButtonsToHide gets the remaining run buttons, which
        /// are made invisible and never bound.
        /// </summary>
        List<RelativeLayout> startWorkoutButtons = new List<RelativeLayout>();
        List<RelativeLayout> startWorkoutButtonsToHide = new List<RelativeLayout>();

        /// <summary>
        /// Upper bounds for each list read from the view model. A list longer than its bound is
        /// skipped as a whole rather than cut short, and each bound equals the number of target
        /// views gathered in FindViews, so index i always has a view.
        /// </summary>
        const int HeaderImagesMaxCount = 1;
        const int FeaturesMaxCount = 5;
        const int TrainersImagesMaxCount = 1;
        const int WorkoutTypesImagesMaxCount = 9;
        /// <summary>
        /// Divisors for the features page height: the standard variant allows one feature per
        /// screen, the mirror variant three. They are doubles so the division in
        /// SetFeaturesPageHeight happens in floating point before the result is truncated to int.
        /// </summary>
        const double RdmFeaturesOnScreen = 1;
        const double RdmMirrorFeaturesOnScreen = 3;

        /// <summary>
        /// Each Finished property is a trigger: its setter stores the value and then reruns the
        /// matching update whether the new value is true or false, with no check for an unchanged
        /// value.
        /// </summary>
        bool _finishedUpdatingAssets;
        /// <summary>
        /// Setting this reapplies every image path held by the view model; SetupView also calls
        /// UpdateImages directly after the bindings are applied.
        /// </summary>
        public bool FinishedUpdatingAssets
        {
            get => _finishedUpdatingAssets;
            set
            {
                _finishedUpdatingAssets = value;
                UpdateImages();
            }
        }

        bool _finishedUpdatingFeatureText;
        /// <summary>
        /// Bound in SetupView; each value that arrives copies the view model's feature titles and
        /// bodies into the cached text views.
        /// </summary>
        public bool FinishedUpdatingFeatureText
        {
            get => _finishedUpdatingFeatureText;
            set
            {
                _finishedUpdatingFeatureText = value;
                UpdateFeatureTitlesAndBodies();
            }
        }

        bool _finishedAddingMarketingFeatures;
        /// <summary>
        /// Bound in SetupView. Collapses the extra feature cards first and then recomputes page
        /// heights, since both depend on the same feature count.
        /// </summary>
        public bool FinishedAddingMarketingFeatures
        {
            get => _finishedAddingMarketingFeatures;
            set
            {
                _finishedAddingMarketingFeatures = value;
                SetUnusedFeatureCardViewsInvisible();
                SetPageHeights();
            }
        }

        /// <summary>
        /// Null until first read; the first read measures the display and every later read returns
        /// that cached pixel height.
        /// </summary>
        int? _screenHeight;
        public int ScreenHeight
        {
            get
            {
                if (_screenHeight == null)
                {
                    DisplayMetrics displayMetrics = new DisplayMetrics();
                    // GetRealMetrics reports the full physical display size, including space taken
                    // by system bars, so pages sized from it match the whole panel height.
                    WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
                    _screenHeight = displayMetrics.HeightPixels;
                }
                return _screenHeight.Value;
            }
        }

        /// <summary>
        /// Passes straight through to the header background image. While that view is null the
        /// getter returns the enum default and the setter does nothing; the binding feeds it
        /// through ImageScaleTypeConverter.
        /// </summary>
        public ImageView.ScaleType HeaderBackgroundImageScaleType
        {
            get => backgroundImage?.GetScaleType() ?? default;
            set => backgroundImage?.SetScaleType(value);
        }

        bool _darkScrollForBenefitsText;
        /// <summary>
        /// The early return skips recolouring when the bound value has not changed. Because the
        /// field starts false, a first binding of false causes no update; SetupView calls
        /// UpdateScrollIndicatorUI directly, which covers that initial state.
        /// </summary>
        public bool DarkScrollForBenefitsText
        {
            get => _darkScrollForBenefitsText;
            set
            {
                if (_darkScrollForBenefitsText == value) return;
                _darkScrollForBenefitsText = value;
                UpdateScrollIndicatorUI();
            }
        }

        /// <summary>
        /// Keeps the display awake while this activity's window is visible.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }

        /// <summary>
        /// The other variant is hidden and all views are cached before any text, logo or height is
        /// set, because those steps dereference the cached fields. Bindings are created only after
        /// the views exist, since applying them runs the property setters above, which touch those
        /// views.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();
            ChangeToVaultLayoutIfNeeded();
            FindViews();
            SetViewText();
            SetViewImagesForPageFour();
            SetUpSettingsButtonMenu();
            SetPageHeights();
            SetViewText();
            UpdateScrollIndicatorUI();

            // Converts the view model's scale-type value into an Android ImageView.ScaleType for
            // the header background binding.
            ImageScaleTypeConverter imageScaleTypeConverter = new ImageScaleTypeConverter();

            var set = this.CreateBindingSet<RetailDemoMode2MarketingView, RetailDemoMode2MarketingViewModel>();

            // Each binding targets a property of this activity, so a change in the view model runs
            // that property's setter here.
            set.Bind(this)
                .For(x => x.FinishedUpdatingFeatureText)
                .To(vm => vm.FinishedUpdatingFeatureText);

            set.Bind(this)
                .For(x => x.FinishedAddingMarketingFeatures)
                .To(vm => vm.FinishedAddingMarketingFeatures);

            set.Bind(this)
                .For(x => x.HeaderBackgroundImageScaleType)
                .To(vm => vm.HeaderBackgroundImageScaleType)
                .WithConversion(imageScaleTypeConverter, default);

            set.Bind(this)
                .For(x => x.DarkScrollForBenefitsText)
                .To(vm => vm.DarkScrollForBenefitsText);

            // Both kept start buttons and all nine workout type images have their click bound to
            // the same StartWorkoutButtonTap command.
            startWorkoutButtons.DoForEach(x =>
            {
                set.Bind(x)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(x))
                    .To(vm => vm.StartWorkoutButtonTap);
            });

            workoutTypeImages.DoForEach(x =>
            {
                set.Bind(x)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(x))
                    .To(vm => vm.StartWorkoutButtonTap);
            });

            // None of the bindings above take effect until Apply runs.
            set.Apply();

            // Loads the image paths the view model already holds into the header, feature, trainer
            // and workout type image views.
            UpdateImages();
        }

        /// <summary>
        /// Both variants are present in the inflated layout; the strength mirror keeps the vault
        /// layout and every other console keeps the standard one, and the other is set to Gone so
        /// it takes no space.
        /// </summary>
        void ChangeToVaultLayoutIfNeeded()
        {
            retailDemoModeLayout = FindViewById<LinearLayout>(Resource.Id.retail_demo_mode_2_marketing_acitivity_layout);
            retailDemoModeVaultLayout = FindViewById<LinearLayout>(Resource.Id.retail_demo_mode_vault_mirror_marketing_acitivity_layout);

            if (ViewModel.IsStrengthMirror)
            {
                retailDemoModeLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                retailDemoModeVaultLayout.Visibility = ViewStates.Gone;
            }
        }

        void FindViews()
        {
            // Most lookups pick a vault id for the strength mirror and a standard id otherwise; a
            // few ids are shared by both variants.
            backgroundImage = FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_vault_background_image : Resource.Id.rdm_rtc_background_image);
            headerTitle = FindViewById<AppCompatTextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_vault_header_title : Resource.Id.rdm_rtc_header_title);
            headerBody = FindViewById<AppCompatTextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_vault_header_body : Resource.Id.rdm_rtc_header_body);
            headerScrollText = FindViewById<AppCompatTextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_vault_header_scroll_text : Resource.Id.rdm_rtc_header_scroll_text);
            headerScrollImage = FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_vault_header_scroll_image : Resource.Id.rdm_rtc_header_scroll_image);
            videoPlayButton = FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_header_video_button : Resource.Id.rdm_2_marketing_rtc_header_video_button);
            // Made invisible in both variants; Invisible still keeps the button's space in the
            // layout.
            videoPlayButton.Visibility = ViewStates.Invisible;

            retailDemoFeaturesSectionOne = FindViewById<CardView>(Resource.Id.rdm_2_marketing_mirror_treadmill_feature_1);
            retailDemoFeaturesSectionTwo = FindViewById<CardView>(Resource.Id.rdm_2_marketing_mirror_treadmill_feature_2);
            retailDemoFeaturesSectionThree = FindViewById<CardView>(Resource.Id.rdm_2_marketing_mirror_treadmill_feature_3);
            retailDemoFeaturesSectionFour = FindViewById<CardView>(Resource.Id.rdm_2_marketing_mirror_treadmill_feature_4);
            retailDemoFeaturesSectionFive = FindViewById<CardView>(Resource.Id.rdm_2_marketing_mirror_treadmill_feature_5);

            // The fifth title, body and image use the same id in both variants.
            featureTitles.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_1_title : Resource.Id.rdm_rtc_feature_1_title));
            featureTitles.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_2_title : Resource.Id.rdm_rtc_feature_2_title));
            featureTitles.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_3_title : Resource.Id.rdm_rtc_feature_3_title));
            featureTitles.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_4_title : Resource.Id.rdm_rtc_feature_4_title));
            featureTitles.Add(FindViewById<TextView>(Resource.Id.rdm_2_marketing_rtc_feature_5_title));

            featureBodies.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_1_body : Resource.Id.rdm_rtc_feature_1_body));
            featureBodies.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_2_body : Resource.Id.rdm_rtc_feature_2_body));
            featureBodies.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_3_body : Resource.Id.rdm_rtc_feature_3_body));
            featureBodies.Add(FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_4_body : Resource.Id.rdm_rtc_feature_4_body));
            featureBodies.Add(FindViewById<TextView>(Resource.Id.rdm_2_marketing_rtc_feature_5_body));

            featureImages.Add(FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_1_image : Resource.Id.rdm_rtc_feature_1_image));
            featureImages.Add(FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_2_image : Resource.Id.rdm_rtc_feature_2_image));
            featureImages.Add(FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_3_image : Resource.Id.rdm_rtc_feature_3_image));
            featureImages.Add(FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_feature_4_image : Resource.Id.rdm_rtc_feature_4_image));
            featureImages.Add(FindViewById<ImageView>(Resource.Id.rdm_2_marketing_rtc_feature_5_image));

            // Run button 1 and the start workout button are kept; the other run buttons and the
            // treadmill start workout button go into the hide list. Some of these entries use the
            // same id in both variants.
            startWorkoutButtons.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_1_spinning_retail_demo_button_layout : Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_1_spinning_retail_demo_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_2_spinning_retail_demo_button_layout : Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_2_spinning_retail_demo_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_3_spinning_retail_demo_button_layout : Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_3_spinning_retail_demo_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_4_spinning_retail_demo_button_layout : Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_4_spinning_retail_demo_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_5_spinning_retail_demo_button_layout : Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_5_spinning_retail_demo_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_6_spinning_retail_demo_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_6_spinning_retail_demo_button_layout : Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_7_spinning_retail_demo_button_layout));

            startWorkoutButtons.Add(FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_vault_marketing_run_start_workout_button_layout : Resource.Id.retail_demo_mode_2_rtc_marketing_run_start_workout_button_layout));
            startWorkoutButtonsToHide.Add(FindViewById<RelativeLayout>(Resource.Id.retail_demo_mode_2_marketing_features_treadmill_run_start_workout_button_layout));

            // Relabels each kept button with the repeat-demo text.
            foreach (RelativeLayout button in startWorkoutButtons)
            {
                TextView buttonText = button.FindViewById<TextView>(Resource.Id.button_text);
                if (buttonText == null) return;
                buttonText.Text = AppStrings.retail_demo_mode_2_repeat_demo_workout_button;
            }

            // Invisible rather than Gone, so the hidden buttons still hold their place in the
            // layout.
            foreach (RelativeLayout button in startWorkoutButtonsToHide)
            {
                button.Visibility = ViewStates.Invisible;
            }

            trainerTitle = FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_trainer_header : Resource.Id.rdm_2_trainer_header);
            trainerBody = FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_jill_name : Resource.Id.rdm_2_marketing_rtc_jill_name);
            trainerImage = FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_vault_rtc_jill : Resource.Id.rdm_2_marketing_rtc_background_image_jill);

            // Slots are filled from containers out of numeric order: slot Two comes from container
            // 4 and slot Four from container 2, and the mirror variant takes slots Five and Six
            // from containers 6 and 5. SetViewImagesForPageFour and SetConsoleSpecificViewText
            // write by slot, so changing this mapping moves logos and text on screen.
            workoutExperienceSectionTitle = FindViewById<TextView>(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_title : Resource.Id.rdm_2_rtc_header_title);
            workoutExperienceSectionOneLogo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_1 : Resource.Id.rdm_2_marketing_rtc_header_feature_1).FindViewById<ImageView>(Resource.Id.rdm_2_marketing_marketing_key_feature_image);
            workoutExperienceSectionOneTitle = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_1 : Resource.Id.rdm_2_marketing_rtc_header_feature_1).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_title);
            workoutExperienceSectionOneBody = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_1 : Resource.Id.rdm_2_marketing_rtc_header_feature_1).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_body);

            workoutExperienceSectionTwoLogo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_4 : Resource.Id.rdm_2_marketing_rtc_header_feature_4).FindViewById<ImageView>(Resource.Id.rdm_2_marketing_marketing_key_feature_image);
            workoutExperienceSectionTwoTitle = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_4 : Resource.Id.rdm_2_marketing_rtc_header_feature_4).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_title);
            workoutExperienceSectionTwoBody = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_4 : Resource.Id.rdm_2_marketing_rtc_header_feature_4).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_body);

            workoutExperienceSectionThreeLogo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_3 : Resource.Id.rdm_2_marketing_rtc_header_feature_3).FindViewById<ImageView>(Resource.Id.rdm_2_marketing_marketing_key_feature_image);
            workoutExperienceSectionThreeTitle = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_3 : Resource.Id.rdm_2_marketing_rtc_header_feature_3).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_title);
            workoutExperienceSectionThreeBody = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_3 : Resource.Id.rdm_2_marketing_rtc_header_feature_3).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_body);

            workoutExperienceSectionFourLogo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_2 : Resource.Id.rdm_2_marketing_rtc_header_feature_2).FindViewById<ImageView>(Resource.Id.rdm_2_marketing_marketing_key_feature_image);
            workoutExperienceSectionFourTitle = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_2 : Resource.Id.rdm_2_marketing_rtc_header_feature_2).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_title);
            workoutExperienceSectionFourBody = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_2 : Resource.Id.rdm_2_marketing_rtc_header_feature_2).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_body);

            workoutExperienceSectionFiveLogo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_6 : Resource.Id.rdm_2_marketing_rtc_header_feature_5).FindViewById<ImageView>(Resource.Id.rdm_2_marketing_marketing_key_feature_image);
            workoutExperienceSectionFiveTitle = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_6 : Resource.Id.rdm_2_marketing_rtc_header_feature_5).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_title);
            workoutExperienceSectionFiveBody = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_6 : Resource.Id.rdm_2_marketing_rtc_header_feature_5).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_body);

            workoutExperienceSectionSixLogo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_5 : Resource.Id.rdm_2_marketing_rtc_header_feature_6).FindViewById<ImageView>(Resource.Id.rdm_2_marketing_marketing_key_feature_image);
            workoutExperienceSectionSixTitle = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_5 : Resource.Id.rdm_2_marketing_rtc_header_feature_6).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_title);
            workoutExperienceSectionSixBody = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_vault_header_feature_5 : Resource.Id.rdm_2_marketing_rtc_header_feature_6).FindViewById<TextView>(Resource.Id.rdm_2_marketing_marketing_key_feature_body);

            // The workout types title and body use standard ids in both variants.
            workoutTypesTitle = FindViewById<TextView>(Resource.Id.rdm_2_rtc_header_title_three);
            workoutTypesBody = FindViewById<TextView>(Resource.Id.rdm_2_rtc_header_body_three);
            // Only the first image id differs between variants. The order of these nine entries is
            // the order in which UpdateImages applies the view model's workout type paths.
            workoutTypeImages.Add(FindViewById<ImageView>(ViewModel.IsStrengthMirror ? Resource.Id.marketing_2_vault_workout_outdoor_walk_image : Resource.Id.rdm_2_marketing_rtc_workout_outdoor_walk_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_outdoor_run_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_outdoor_ride_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_indoor_walk_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_indoor_run_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_indoor_ride_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_strength_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_hiit_image));
            workoutTypeImages.Add(FindViewById<ImageView>(Resource.Id.marketing_2_rtc_workout_guided_running_image));

            // The same container is looked up three times, once each for the clickable inner
            // button, its label and the popup anchor.
            demoModeSettingsButton = FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_marketing_screen_vault_settings_button : Resource.Id.retail_demo_mode_2_marketing_screen_settings_button).FindViewById<RelativeLayout>(Resource.Id.lower_button);
            demoModeSettingsButtonText = FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_marketing_screen_vault_settings_button : Resource.Id.retail_demo_mode_2_marketing_screen_settings_button).FindViewById<TextView>(Resource.Id.button_text);
            settingsButtonAnchor = FindViewById<RelativeLayout>(ViewModel.IsStrengthMirror ? Resource.Id.retail_demo_mode_2_marketing_screen_vault_settings_button : Resource.Id.retail_demo_mode_2_marketing_screen_settings_button).FindViewById<TextView>(Resource.Id.settings_button_anchor);

            // This section is always looked up by the standard id for container 2.
            pageFourSectionFour = this.FindViewById(Resource.Id.rdm_2_marketing_rtc_header_feature_2);
            pageFourSecondRowLeftSpacer = this.FindViewById(Resource.Id.rdm_2_marketing_header_second_row_spacer_left);
            pageFourSecondRowRightSpacer = this.FindViewById(Resource.Id.rdm_2_marketing_header_second_row_spacer_right);

            // Mirror-only setup: nine workout type labels, then mirror sizing of the buttons and
            // experience sections, which needs the fields assigned above.
            if (ViewModel.IsStrengthMirror)
            {
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_outdoor_walk_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_outdoor_run_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_outdoor_ride_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_indoor_walk_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_indoor_run_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_indoor_ride_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_strength_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_hiit_text));
                workoutTypeTitles.Add(FindViewById<TextView>(Resource.Id.marketing_2_vault_workout_guided_running_text));
                ChangeViewSizesForMirror();
            }

            if (ViewModel.IsStrengthMirror)
            {
                pageFourSecondRowLeftSpacer.Visibility = ViewStates.Gone;
                pageFourSecondRowRightSpacer.Visibility = ViewStates.Gone;
                pageFourSectionFour.Visibility = ViewStates.Visible;
            }
            else
            {
                pageFourSecondRowLeftSpacer.Visibility = ViewStates.Visible;
                pageFourSecondRowRightSpacer.Visibility = ViewStates.Visible;
                pageFourSectionFour.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription even if this runs
        /// more than once.
        /// </summary>
        void SetUpSettingsButtonMenu()
        {
            demoModeSettingsButton.Click -= DemoModeSettingsButtonOnClick;
            demoModeSettingsButton.Click += DemoModeSettingsButtonOnClick;
        }

        /// <summary>
        /// Builds a fresh menu on every tap: inflates the menu resource into a MenuBuilder, wraps
        /// it in a popup anchored to settingsButtonAnchor with icons forced on, routes picks to
        /// this activity through SetCallback, replaces the three item titles with localized
        /// strings, then shows it.
        /// </summary>
        void DemoModeSettingsButtonOnClick(object sender, System.EventArgs e)
        {
            var menuBuilder = new MenuBuilder(this);
            var inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.menu_demo_mode_settings, menuBuilder);
            var optionsMenu = new MenuPopupHelper(this, menuBuilder, settingsButtonAnchor);
            optionsMenu.SetForceShowIcon(true);

            menuBuilder.SetCallback(this);

            // These ids must exist in menu_demo_mode_settings, since FindItem returns null for an
            // id that is not in the menu; the titles set here replace those from the resource.
            menuBuilder.FindItem(Resource.Id.volume_adjust_menu_item).SetTitle(AppStrings.retail_demo_mode_2_marketing_settings_screensaver_volume);
            menuBuilder.FindItem(Resource.Id.return_to_screensaver_menu_item).SetTitle(AppStrings.retail_demo_mode_2_marketing_settings_return_to_screensaver);
            menuBuilder.FindItem(Resource.Id.exit_demo_mode_menu_item).SetTitle(AppStrings.retail_demo_mode_marketing_exit_demo_mode);

            optionsMenu.Show();
        }

        /// <summary>
        /// Called through MenuBuilder.ICallback for each pick. The three known items run their
        /// view-model command with a null parameter and return true to mark the pick as handled;
        /// any other id returns false.
        /// </summary>
        public bool OnMenuItemSelected(MenuBuilder menuBuilder, IMenuItem menuItem)
        {
            switch (menuItem.ItemId)
            {
                case Resource.Id.volume_adjust_menu_item:
                    ViewModel.ScreensaverVolumeMenuItemTap.Execute(null);
                    return true;

                case Resource.Id.return_to_screensaver_menu_item:
                    ViewModel.ReturnToScreensaverMenuItemTap.Execute(null);
                    return true;

                case Resource.Id.exit_demo_mode_menu_item:
                    ViewModel.ExitDemoModeMenuItemTap.Execute(null);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Required by MenuBuilder.ICallback; nothing needs to happen when the menu's mode changes.
        /// </summary>
        public void OnMenuModeChange(MenuBuilder menuBuilder)
        {
        }

        /// <summary>
        /// The mirror variant always uses a fixed dark text colour and a black tint, whatever the
        /// dark-scroll flag says; the standard variant uses gray when the flag is set and white
        /// otherwise. Multiply with white leaves the image as drawn, while gray or black darkens
        /// it. The ?. calls make this a no-op for views not yet cached.
        /// </summary>
        void UpdateScrollIndicatorUI()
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
        /// Sets text that does not depend on feature data; the console-specific header, trainer and
        /// experience text comes from SetConsoleSpecificViewText at the end.
        /// </summary>
        void SetViewText()
        {
            headerScrollText.Text = AppStrings.retail_demo_mode_scroll_for_more_benefits;

            workoutTypesTitle.Text = AppStrings.retail_demo_mode_2_marketing_workout_types_title;
            workoutTypesBody.Text = AppStrings.retail_demo_mode_2_marketing_workout_types_body;
            trainerTitle.Text = AppStrings.retail_demo_mode_2_marketing_feature_trainer_header;
            workoutExperienceSectionTitle.Text = ViewModel.IsStrengthMirror ? AppStrings.retail_demo_mode_2_experience_title_mirror : AppStrings.retail_demo_mode_2_experience_title;
            // ToUpper uses the casing rules of the current culture.
            demoModeSettingsButtonText.Text = AppStrings.retail_demo_mode_marketing_settings_demo_mode.ToUpper();

            if (ViewModel.IsStrengthMirror)
            {
                // Indexes 0 to 8 rely on FindViews having added exactly nine mirror labels in the
                // same IsStrengthMirror branch.
                workoutTypeTitles[0].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_one;
                workoutTypeTitles[1].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_two;
                workoutTypeTitles[2].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_three;
                workoutTypeTitles[3].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_four;
                workoutTypeTitles[4].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_five;
                workoutTypeTitles[5].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_six;
                workoutTypeTitles[6].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_seven;
                workoutTypeTitles[7].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_eight;
                workoutTypeTitles[8].Text = AppStrings.strength_mirror_demo_mode_marketing_three_workout_type_nine;
            }

            SetConsoleSpecificViewText();
        }

        /// <summary>
        /// Only called from the mirror branch of FindViews, after the experience section fields and
        /// startWorkoutButtons are filled.
        /// </summary>
        void ChangeViewSizesForMirror()
        {
            foreach (RelativeLayout button in startWorkoutButtons)
            {
                // Passes the id rather than the view, and the helper looks the button up again by
                // that id.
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
        /// GetDimension returns pixels, so the text size is set with the Px unit and is not scaled
        /// a second time; the Int32 casts truncate any fraction, so a 24.6px dimension gives a 24px
        /// icon side.
        /// </summary>
        void ChangesButtonTextAndIconSize(int id)
        {
            RelativeLayout button = FindViewById<RelativeLayout>(id);
            TextView buttonText = button.FindViewById<TextView>(Resource.Id.button_text);
            if (buttonText == null) return;
            buttonText.Text = AppStrings.retail_demo_mode_2_repeat_demo_workout_button;
            buttonText.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.rdm_marketing_2_vault_run_buttons_font_size));
            // Any exception while resizing the graphic is caught and ignored, so a button without
            // a button_graphic child keeps its new label and font size.
            try
            {
                ImageView buttonSymbol = button.FindViewById<ImageView>(Resource.Id.button_graphic);
                buttonSymbol.LayoutParameters.Width = (Int32)Resources.GetDimension(Resource.Dimension.rdm_marketing_2_vault_run_buttons_symbol_width);
                buttonSymbol.LayoutParameters.Height = (Int32)Resources.GetDimension(Resource.Dimension.rdm_marketing_2_vault_run_buttons_symbol_height);
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Applies mirror dimensions to one experience section: a square icon from one size
        /// resource, title and body fonts in pixels, and a body top margin. The margin changes only
        /// when the body's params are RelativeLayout.LayoutParams; assigning LayoutParameters back
        /// makes the view request a new layout.
        /// </summary>
        void ChangeWorkoutExperienceSectionForMirror(ImageView icon, TextView title, TextView body)
        {
            icon.LayoutParameters.Width = (Int32)Resources.GetDimension(Resource.Dimension.rdm_2_marketing_vault_header_symbols_image_size);
            icon.LayoutParameters.Height = (Int32)Resources.GetDimension(Resource.Dimension.rdm_2_marketing_vault_header_symbols_image_size);
            title.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.rdm_2_marketing_vault_header_key_feature_title_font_size));
            body.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.rdm_2_marketing_vault_header_key_feature_body_font_size));
            RelativeLayout.LayoutParams lp = body.LayoutParameters as RelativeLayout.LayoutParams;
            if (lp != null)
            {
                lp.TopMargin = (Int32)Resources.GetDimension(Resource.Dimension.rdm_2_marketing_vault_header_key_feature_dip_percent_margin);
                body.LayoutParameters = lp;
            }
        }

        /// <summary>
        /// Chooses six logos by console type. The bike group and the elliptical group get identical
        /// logos, and the rower group differs from them only in slot Five. BikeStandard and any
        /// type not listed keep whatever drawables the layout already has.
        /// </summary>
        void SetViewImagesForPageFour()
        {
            switch (ViewModel.CurrentConsoleType)
            {
                case ConsoleType.Treadmill:
                case ConsoleType.InclineTrainer:
                case ConsoleType.TreadmillStandard:
                case ConsoleType.TreadmillCurved:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.rtc_file);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.achievements);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.apps);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.insert_trainer_image);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.multiple_console_compatibility);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.use_machine_as_tv_monitor);
                    break;
                case ConsoleType.BikeHomeBeta:
                case ConsoleType.BikeHome:
                case ConsoleType.FitnessBike:
                case ConsoleType.SpinBike:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.multiple_console_compatibility);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.use_machine_as_tv_monitor);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.instructor_led_equipment);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.insert_trainer_image);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.integrations);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.apps);
                    break;
                case ConsoleType.BikeOrbital:
                case ConsoleType.BikeEliptical:
                case ConsoleType.BikeExercise:
                case ConsoleType.BikePro:
                case ConsoleType.Elliptical:
                case ConsoleType.VerticalElliptical:

                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.multiple_console_compatibility);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.use_machine_as_tv_monitor);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.instructor_led_equipment);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.insert_trainer_image);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.integrations);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.apps);
                    break;

                case ConsoleType.BikeElite:
                case ConsoleType.Rower:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.multiple_console_compatibility);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.use_machine_as_tv_monitor);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.instructor_led_equipment);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.insert_trainer_image);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.health_and_fitness_integrations);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.apps);

                    break;
                case ConsoleType.BikeStandard:
                    break;
                case ConsoleType.StrengthMirror:
                    workoutExperienceSectionOneLogo.SetImageResource(Resource.Drawable.rtc_file);
                    workoutExperienceSectionTwoLogo.SetImageResource(Resource.Drawable.use_smart_devices);
                    workoutExperienceSectionThreeLogo.SetImageResource(Resource.Drawable.hub);
                    workoutExperienceSectionFourLogo.SetImageResource(Resource.Drawable.install_apps);
                    workoutExperienceSectionFiveLogo.SetImageResource(Resource.Drawable.incline_control);
                    workoutExperienceSectionSixLogo.SetImageResource(Resource.Drawable.equipment_integrations);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the same console groups as SetViewImagesForPageFour so text and logo in a slot
        /// match. For bike, elliptical and rower, slot Two takes the "four" strings and slot Four
        /// the "two" strings; treadmill and mirror take them in order. BikeStandard and types not
        /// listed leave the layout's text.
        /// </summary>
        void SetConsoleSpecificViewText()
        {
            switch (ViewModel.CurrentConsoleType)
            {
                case ConsoleType.Treadmill:
                case ConsoleType.InclineTrainer:
                case ConsoleType.TreadmillStandard:
                case ConsoleType.TreadmillCurved:
                    headerTitle.Text = AppStrings.retail_demo_mode_2_marketing_header_title_treadmill;
                    headerBody.Text = AppStrings.retail_demo_mode_2_marketing_header_body_treadmill;

                    trainerBody.Text = AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_treadmill;

                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_2_experience_tread_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_2_experience_tread_section_one_body;

                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_2_experience_tread_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_2_experience_tread_section_two_body;

                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_2_experience_tread_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_2_experience_tread_section_three_body;

                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_2_experience_tread_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_2_experience_tread_section_four_body;

                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_2_experience_tread_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_2_experience_tread_section_five_body;

                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_2_experience_tread_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_2_experience_tread_section_six_body;

                    break;
                case ConsoleType.BikeHomeBeta:
                case ConsoleType.BikeHome:
                case ConsoleType.FitnessBike:
                case ConsoleType.SpinBike:
                    headerTitle.Text = AppStrings.retail_demo_mode_2_marketing_header_title_bike;
                    headerBody.Text = AppStrings.retail_demo_mode_2_marketing_header_body_bike;

                    trainerBody.Text = AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_bike;

                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_2_experience_bike_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_2_experience_bike_section_one_body;

                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_2_experience_bike_section_four_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_2_experience_bike_section_four_body;

                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_2_experience_bike_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_2_experience_bike_section_three_body;

                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_2_experience_bike_section_two_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_2_experience_bike_section_two_body;

                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_2_experience_bike_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_2_experience_bike_section_five_body;

                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_2_experience_bike_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_2_experience_bike_section_six_body;

                    break;
                case ConsoleType.BikeOrbital:
                case ConsoleType.BikeEliptical:
                case ConsoleType.BikeExercise:
                case ConsoleType.BikePro:
                case ConsoleType.Elliptical:
                case ConsoleType.VerticalElliptical:
                    headerTitle.Text = AppStrings.retail_demo_mode_2_marketing_header_title_elliptical;
                    headerBody.Text = AppStrings.retail_demo_mode_2_marketing_header_body_elliptical;

                    trainerBody.Text = AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_elliptical;

                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_one_body;

                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_four_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_four_body;

                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_three_body;

                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_two_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_two_body;

                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_five_body;

                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_2_experience_elliptical_section_six_body;

                    break;

                case ConsoleType.BikeElite:
                case ConsoleType.Rower:
                    headerTitle.Text = AppStrings.retail_demo_mode_2_marketing_header_title_rower;
                    headerBody.Text = AppStrings.retail_demo_mode_2_marketing_header_body_rower;

                    trainerBody.Text = AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_rower;

                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_2_experience_rower_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_2_experience_rower_section_one_body;

                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_2_experience_rower_section_four_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_2_experience_rower_section_four_body;

                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_2_experience_rower_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_2_experience_rower_section_three_body;

                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_2_experience_rower_section_two_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_2_experience_rower_section_two_body;

                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_2_experience_rower_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_2_experience_rower_section_five_body;

                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_2_experience_rower_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_2_experience_rower_section_six_body;

                    break;
                case ConsoleType.BikeStandard:
                    break;
                case ConsoleType.StrengthMirror:
                    headerTitle.Text = AppStrings.retail_demo_mode_2_marketing_header_title_mirror;
                    headerBody.Text = AppStrings.retail_demo_mode_2_marketing_header_body_mirror;

                    trainerBody.Text = AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_mirror;

                    workoutExperienceSectionOneTitle.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_one_header;
                    workoutExperienceSectionOneBody.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_one_body;

                    workoutExperienceSectionTwoTitle.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_two_header;
                    workoutExperienceSectionTwoBody.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_two_body;

                    workoutExperienceSectionThreeTitle.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_three_header;
                    workoutExperienceSectionThreeBody.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_three_body;

                    workoutExperienceSectionFourTitle.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_four_header;
                    workoutExperienceSectionFourBody.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_four_body;

                    workoutExperienceSectionFiveTitle.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_five_header;
                    workoutExperienceSectionFiveBody.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_five_body;

                    workoutExperienceSectionSixTitle.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_six_header;
                    workoutExperienceSectionSixBody.Text = AppStrings.retail_demo_mode_2_experience_mirror_section_six_body;

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collapses trailing cards beyond the feature count: with 3 features, cards four and five
        /// become Gone and cards one to three are left as they are. This method only ever sets
        /// Gone.
        /// </summary>
        void SetUnusedFeatureCardViewsInvisible()
        {
            int viewModelFeaturesCount = ViewModel.MarketingFeatures.Count;

            if (viewModelFeaturesCount < 5)
                retailDemoFeaturesSectionFive.Visibility = ViewStates.Gone;

            if (viewModelFeaturesCount < 4)
                retailDemoFeaturesSectionFour.Visibility = ViewStates.Gone;

            if (viewModelFeaturesCount < 3)
                retailDemoFeaturesSectionThree.Visibility = ViewStates.Gone;

            if (viewModelFeaturesCount < 2)
                retailDemoFeaturesSectionTwo.Visibility = ViewStates.Gone;

            if (viewModelFeaturesCount < 1)
                retailDemoFeaturesSectionOne.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// pageOne fills exactly one screen; pageFour fills one screen in the standard variant and
        /// 0.66 of it for the mirror, truncated by the int cast. On a 1080px screen that gives 1080
        /// and 712 (from 712.8). pageFour is skipped if the view or its params are absent.
        /// </summary>
        void SetPageHeights()
        {
            pageOne = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_2_marketing_vault_header_background_container : Resource.Id.rdm_2_marketing_rtc_header_background_container);
            pageOne.LayoutParameters.Height = ScreenHeight;

            SetFeaturesPageHeight();

            pageFour = this.FindViewById(Resource.Id.rdm_2_marketing_key_features_header);
            if (pageFour?.LayoutParameters != null)
            {
                pageFour.LayoutParameters.Height = (int)(ScreenHeight * (ViewModel.IsStrengthMirror ? 0.66 : 1));
            }
        }

        /// <summary>
        /// Height is ScreenHeight times the feature count, plus twice the padding for each feature
        /// after the first, divided by the features-per-screen divisor. Example: 1080px screen,
        /// 20px padding, 3 features gives padding 40 × 2 = 80, then 3240 + 80 = 3320 standard and
        /// 3320 / 3 = 1106 mirror. With no features Math.Max keeps the padding term at 0, so the
        /// height is 0.
        /// </summary>
        void SetFeaturesPageHeight()
        {
            int paddingTopAndBottom = Resources.GetDimensionPixelSize(Resource.Dimension.rdm_2_attract_screen_description_paddings) * 2;
            int paddingPixelsToBeRemoved = paddingTopAndBottom * (System.Math.Max(ViewModel.MarketingFeatures.Count, 1) - 1);

            pageTwo = this.FindViewById(ViewModel.IsStrengthMirror ? Resource.Id.rdm_rtc_la_att_feature_2 : Resource.Id.rdm_2_marketing_rtc_background_image_landscape_at_feature_2);

            int featuresPagesHeight = (int)(((ScreenHeight * ViewModel.MarketingFeatures.Count) + paddingPixelsToBeRemoved) / (ViewModel.IsStrengthMirror ? RdmMirrorFeaturesOnScreen : RdmFeaturesOnScreen));
            pageTwo.LayoutParameters.Height = featuresPagesHeight;
        }

        /// <summary>
        /// Copies image paths from the view model into image views as parsed URIs, one list at a
        /// time. A list is applied only when it holds between one and its max count entries;
        /// otherwise that list alone is skipped. Six feature paths exceed FeaturesMaxCount of 5, so
        /// no feature image changes.
        /// </summary>
        void UpdateImages()
        {
            IList<string> headerImages = ViewModel.ImagePathsMarketingHeader.Value;

            if (headerImages.CountSafe() > 0 && headerImages.Count <= HeaderImagesMaxCount)
            {
                // The header takes its first path, and only when exactly one is present.
                backgroundImage.SetImageURI(Uri.Parse(headerImages.First()));
            }

            IList<string> featureImagePaths =  ViewModel.ImagePathsFeatures.Value;

            if (featureImagePaths.CountSafe() > 0 && featureImagePaths.Count <= FeaturesMaxCount)
            {
                for (int i = 0; i < featureImagePaths.Count; i++)
                {
                    featureImages[i].SetImageURI(Uri.Parse(featureImagePaths[i]));
                }
            }

            IList<string> trainerImagePaths = ViewModel.ImagePathsTrainers.Value;

            if (trainerImagePaths.CountSafe() > 0 && trainerImagePaths.Count <= TrainersImagesMaxCount)
            {
                // With a max of one this loop runs at most once, always on the single trainer
                // image view.
                for (int i = 0; i < trainerImagePaths.Count; i++)
                {
                    trainerImage.SetImageURI(Uri.Parse(trainerImagePaths[i]));
                }
            }

            IList<string> workoutTypeImagePaths = ViewModel.ImagePathsWorkoutTypes.Value;

            if (workoutTypeImagePaths.CountSafe() > 0 && workoutTypeImagePaths.Count <= WorkoutTypesImagesMaxCount)
            {
                for (int i = 0; i < workoutTypeImagePaths.Count; i++)
                {
                    // Path i goes to workoutTypeImages[i], in the order FindViews added them.
                    workoutTypeImages[i].SetImageURI(Uri.Parse(workoutTypeImagePaths[i]));
                }
            }
        }

        /// <summary>
        /// Titles and bodies are checked separately; each list needs 1 to 5 entries and entry i
        /// goes to card i. A null, empty or oversized list leaves the current text alone, and with
        /// 3 titles cards four and five keep their previous text.
        /// </summary>
        void UpdateFeatureTitlesAndBodies()
        {

            IList<string> featureTitlesFromViewModel = ViewModel.FeatureTitles.Value;

            if (featureTitlesFromViewModel != null &&
                featureTitlesFromViewModel.Count > 0 &&
                featureTitlesFromViewModel.Count <= FeaturesMaxCount)
            {
                for (int i = 0; i < featureTitlesFromViewModel.Count; i++)
                {
                    featureTitles[i].Text = featureTitlesFromViewModel[i];
                }
            }

            IList<string> featureBodiesFromViewModel = ViewModel.FeatureBodies.Value;

            if (featureBodiesFromViewModel != null &&
                featureBodiesFromViewModel.Count > 0 &&
                featureBodiesFromViewModel.Count <= FeaturesMaxCount)
            {
                for (int i = 0; i < featureBodiesFromViewModel.Count; i++)
                {
                    featureBodies[i].Text = featureBodiesFromViewModel[i];
                }
            }
        }

        /// <summary>
        /// Disposes each cached view reference and assigns each field the value DisposeSafe
        /// returns. List entries are disposed one by one, then each list is cleared and set to
        /// null; image views are handled last by CleanUpBitmapImageViews, and the flag then makes
        /// later calls return at once.
        /// </summary>
        void CleanUpViews()
        {
            if (viewsCleanedUp) return;

            retailDemoModeLayout = retailDemoModeLayout.DisposeSafe();
            retailDemoModeVaultLayout = retailDemoModeVaultLayout.DisposeSafe();
            pageOne = pageOne.DisposeSafe();
            pageTwo = pageTwo.DisposeSafe();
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
            pageFourSectionFour = pageFourSectionFour?.DisposeSafe();
            pageFourSecondRowLeftSpacer = pageFourSecondRowLeftSpacer?.DisposeSafe();
            pageFourSecondRowRightSpacer = pageFourSecondRowRightSpacer?.DisposeSafe();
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
            demoModeSettingsButton = demoModeSettingsButton?.DisposeSafe();
            demoModeSettingsButtonText = demoModeSettingsButtonText?.DisposeSafe();

            featureTitles?.DoForEach(x => x.Dispose(), true);
            featureTitles?.Clear();
            featureTitles = null;

            featureBodies?.DoForEach(x => x.Dispose(), true);
            featureBodies?.Clear();
            featureBodies = null;

            startWorkoutButtons?.DoForEach(x => x.Dispose(), true);
            startWorkoutButtons?.Clear();
            startWorkoutButtons = null;

            workoutTypeTitles?.DoForEach(x => x.Dispose(), true);
            workoutTypeTitles?.Clear();
            workoutTypeTitles = null;

            CleanUpBitmapImageViews();

            viewsCleanedUp = true;
        }

        /// <summary>
        /// Image views go through CleanUpBitmapImageView instead of a plain dispose, and the image
        /// lists are then cleared and set to null like the other lists.
        /// </summary>
        void CleanUpBitmapImageViews()
        {
            backgroundImage = backgroundImage?.CleanUpBitmapImageView();
            trainerImage = trainerImage?.CleanUpBitmapImageView();

            featureImages?.DoForEach(x => x.CleanUpBitmapImageView(), true);
            featureImages?.Clear();
            featureImages = null;

            workoutTypeImages?.DoForEach(x => x.CleanUpBitmapImageView(), true);
            workoutTypeImages?.Clear();
            workoutTypeImages = null;
        }

        /// <summary>
        /// Runs the base cleanup first, then releases this activity's views; CleanUpViews guards
        /// itself against running twice.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
            CleanUpViews();
        }
    }
}
