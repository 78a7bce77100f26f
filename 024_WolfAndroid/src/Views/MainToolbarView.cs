/*
 * Builds a bottom navigation bar of six button-and-label groups over a web view and keeps it in
 * step with a MainToolbarViewModel. SetupView reads selected and unselected colours and fonts from
 * the FooterToolbar style attributes and looks up every view by resource id. It also binds
 * web-view setup and footer visibility. AddToolbarBindings adds, to a binding set its caller
 * supplies, each group's click command plus alpha, icon, tint, text colour, typeface and
 * visibility driven by the view model's Mode and feature flags. It uses the fields SetupView
 * assigns, so it belongs after SetupView. Back presses and dialog closing are routed through the
 * view model, and CleanUp disposes and nulls the looked-up views.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.PercentLayout.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.ShireMvx;
using Shire.Core.Converters;
using Splat;
using System;
using System.Linq;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Controls;
using Wolf.Core.Converters;
using Wolf.Core.Interfaces;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using static Wolf.Core.ViewModels.MainToolbarViewModel;

namespace Wolf.Android.Views
{
    /// <summary>
    /// Generic over the view model so subclasses keep a typed ViewModel, while the constraint lets
    /// the shared bindings target MainToolbarViewModel members.
    /// </summary>
    public abstract class MainToolbarView<TViewModel> : BaseWebViewView<TViewModel>, INeedsWebViewSetup where TViewModel : MainToolbarViewModel
    {
        /// <summary>
        /// Passed to every ToolbarModeToAlphaConverter: the group whose mode matches gets the first
        /// value, the others the second.
        /// </summary>
        private const float SelectedAlpha = 1f;
        private const float UnSelectedAlpha = 0.8f;

        /// <summary>
        /// Protected so subclasses can reach it; its Visibility follows IsBottomBarVisible through
        /// the binding in SetupView.
        /// </summary>
        protected LinearLayout footerToolbarContainer;
        private RelativeLayout dashboardButtonAndLabel;
        private RelativeLayout calendarButtonAndLabel;
        private RelativeLayout drawMapButtonAndLabel;
        private RelativeLayout libraryButtonAndLabel;
        private RelativeLayout liveButtonAndLabel;
        private RelativeLayout challengesButtonAndLabel;
        private TextView versionLabelTablet;
        private TextView versionLabelPhone;
        private TextView environmentLabelTablet;
        private TextView environmentLabelPhone;
        private ImageButton hamburgerButton;
        private View headerDivider;
        /// <summary>
        /// Its Elevation is driven by ShowHeaderShadow in AddToolbarBindings.
        /// </summary>
        private FenrevioToolbar toolbar;

        /// <summary>
        /// When true, SetupView gives the footer shadow view the header_footer_elevation dimension;
        /// when false that view is left untouched.
        /// </summary>
        public abstract bool ShowFooterShadow { get; }

        protected override bool ShouldIgnoreLoadStateWhenBuildingBridge => true;

        /// <summary>
        /// When true, OnBackPressed runs the dashboard command instead of the platform back
        /// handling.
        /// </summary>
        protected virtual bool GoToDashboardOnBackPressed => true;

        /// <summary>
        /// Defaults to the view model's IsTablet; subclasses may override it.
        /// </summary>
        public virtual bool ShowHeaderDivider => ViewModel.IsTablet;

        protected override bool IsOverlay => false;

        /// <summary>
        /// Assigned in SetupView and cleared in CleanUp. The buttons are made non-clickable so taps
        /// reach the click binding on the enclosing group.
        /// </summary>
        protected ImageButton DashboardButton { get; private set; }
        protected ImageButton CalendarButton { get; private set; }
        protected ImageButton DrawMapButton { get; private set; }
        protected ImageButton LibraryButton { get; private set; }
        protected ImageButton LiveButton { get; private set; }
        protected ImageButton ChallengesButton { get; private set; }
        protected FenrevioTextView DashboardButtonLabel { get; private set; }
        protected FenrevioTextView CalendarButtonLabel { get; private set; }
        protected FenrevioTextView DrawMapButtonLabel { get; private set; }
        protected FenrevioTextView LibraryButtonLabel { get; private set; }
        protected FenrevioTextView LiveButtonLabel { get; private set; }
        protected FenrevioTextView ChallengesButtonLabel { get; private set; }


        /// <summary>
        /// Both colour defaults are the same, so without the FooterToolbar attributes selected and
        /// unselected items are tinted alike; SetupView overwrites them.
        /// </summary>
        private global::Android.Graphics.Color selectedColor = Colors.Named2E3134.ToNative();
        private global::Android.Graphics.Color unselectedColor = Colors.Named2E3134.ToNative();

        /// <summary>
        /// Both fonts default to Regular, so without style attributes the label typeface does not
        /// change with selection.
        /// </summary>
        private Typeface selectedFont = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.Regular);
        private Typeface unSelectedFont = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.Regular);

        /// <summary>
        /// Built with the argument false, unlike the parameterless instances created per binding in
        /// AddToolbarBindings; it serves only the footer container's visibility.
        /// </summary>
        private readonly VisibilityGoneValueConverter visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);

        protected MainToolbarView()
        {
        }

        /// <summary>
        /// The lookups below follow base.SetupView, so the views they find must already be in the
        /// layout by then.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            // The using block disposes the TypedArray once the four values are read. Each GetColor
            // falls back to the field's current value when the attribute is absent.
            using (TypedArray footerAttributes = ObtainStyledAttributes(Resource.Styleable.FooterToolbar))
            {
                selectedColor = footerAttributes.GetColor(Resource.Styleable.FooterToolbar_iconSelectedColor, selectedColor);
                unselectedColor = footerAttributes.GetColor(Resource.Styleable.FooterToolbar_iconUnselectedColor, unselectedColor);

                // When the attribute is missing, GetInt returns 0. That value is cast to
                // FenrevioTypeface.Type, so the default is whichever type has the value 0.
                selectedFont = FenrevioTypeface.GetCustomTypeface((FenrevioTypeface.Type)footerAttributes.GetInt(Resource.Styleable.FooterToolbar_selectedFont, 0));
                unSelectedFont = FenrevioTypeface.GetCustomTypeface((FenrevioTypeface.Type)footerAttributes.GetInt(Resource.Styleable.FooterToolbar_unselectedFont, 0));
            }

            // The shadow is looked up here as PercentRelativeLayout and in AddToolbarBindings as
            // RelativeLayout. That works because PercentRelativeLayout derives from
            // RelativeLayout.
            if(ShowFooterShadow)
            {
                PercentRelativeLayout shadow = FindViewById<PercentRelativeLayout>(Resource.Id.footer_toolbar_shadowdrop);
                shadow.Elevation = Resources.GetDimension(Resource.Dimension.header_footer_elevation);
            }


            toolbar = FindViewById<FenrevioToolbar>(Resource.Id.tool_bar);
            headerDivider = FindViewById<View>(Resource.Id.header_divider);
            footerToolbarContainer = FindViewById<LinearLayout>(Resource.Id.main_toolbar_footer_container);

            dashboardButtonAndLabel = FindViewById<RelativeLayout>(Resource.Id.dashboard_button_and_label);
            calendarButtonAndLabel = FindViewById<RelativeLayout>(Resource.Id.dashboard_calendar_button_and_label);
            drawMapButtonAndLabel = FindViewById<RelativeLayout>(Resource.Id.dashboard_map_button_and_label);
            libraryButtonAndLabel = FindViewById<RelativeLayout>(Resource.Id.dashboard_library_button_and_label);
            liveButtonAndLabel = FindViewById<RelativeLayout>(Resource.Id.dashboard_live_button_and_label);
            challengesButtonAndLabel = FindViewById<RelativeLayout>(Resource.Id.dashboard_challenges_button_and_label);

            DashboardButton = FindViewById<ImageButton>(Resource.Id.dashboard_button);
            CalendarButton = FindViewById<ImageButton>(Resource.Id.dashboard_calendar_button);
            DrawMapButton = FindViewById<ImageButton>(Resource.Id.dashboard_map_button);
            LibraryButton = FindViewById<ImageButton>(Resource.Id.dashboard_library_button);
            LiveButton = FindViewById<ImageButton>(Resource.Id.dashboard_live_button);
            ChallengesButton = FindViewById<ImageButton>(Resource.Id.dashboard_challenges_button);

            // A clickable child would take the touch itself. Turning this off lets the tap fall
            // through to the RelativeLayout group, where the click command is bound.
            DashboardButton.Clickable = false;
            CalendarButton.Clickable = false;
            DrawMapButton.Clickable = false;
            LibraryButton.Clickable = false;
            LiveButton.Clickable = false;
            ChallengesButton.Clickable = false;

            DashboardButtonLabel = FindViewById<FenrevioTextView>(Resource.Id.dashboard_button_label);
            CalendarButtonLabel = FindViewById<FenrevioTextView>(Resource.Id.dashboard_calendar_button_label);
            DrawMapButtonLabel = FindViewById<FenrevioTextView>(Resource.Id.dashboard_map_button_label);
            LibraryButtonLabel = FindViewById<FenrevioTextView>(Resource.Id.dashboard_library_button_label);
            LiveButtonLabel = FindViewById<FenrevioTextView>(Resource.Id.dashboard_live_button_label);
            ChallengesButtonLabel = FindViewById<FenrevioTextView>(Resource.Id.dashboard_challenges_button_label);

            // Labels get fixed text once here. On tablets the second group is labelled as the
            // calendar and on phones as the feed, matching the icon chosen in AddToolbarBindings.
            // The challenges label is left out because its text comes from the IsTrophyCaseEnabled
            // binding.
            DashboardButtonLabel.Text = AppStrings.dashboard_home_icon_label;
            CalendarButtonLabel.Text = ViewModel.IsTablet ? AppStrings.dashboard_calendar_icon_label : AppStrings.dashboard_feed_icon_label;
            DrawMapButtonLabel.Text = AppStrings.dashboard_map_icon_label;
            LibraryButtonLabel.Text = AppStrings.dashboard_library_icon_label;
            LiveButtonLabel.Text = AppStrings.dashboard_live_icon_label;

            versionLabelTablet = FindViewById<TextView>(Resource.Id.sideDrawerVersionTablet);
            versionLabelPhone = FindViewById<TextView>(Resource.Id.sideDrawerVersion);
            environmentLabelTablet = FindViewById<TextView>(Resource.Id.sideDrawerEnvironment);
            environmentLabelPhone = FindViewById<TextView>(Resource.Id.sideDrawerEnvironmentPhone);


            // This set covers only SetupView's own bindings and is applied at its end. The toolbar
            // bindings go into whatever set the caller passes to AddToolbarBindings.
            var bindingToolbar = this.CreateBindingSet<MainToolbarView<TViewModel>, MainToolbarViewModel>();

            // Two sources feed the same NeedsWebViewSetup target, so a change in connectivity or
            // in the URL each pushes a value to it. The URL is first turned into a bool by
            // StringToTrueConverter.
            bindingToolbar.Bind(this)
                .For("NeedsWebViewSetup")
                .To(vm => vm.ConnectedToInternet);

            bindingToolbar.Bind(this)
                .For("NeedsWebViewSetup")
                .To(vm => vm.WebviewUrl)
                .WithConversion(new StringToTrueConverter());

            // Hides or shows the whole footer from IsBottomBarVisible.
            bindingToolbar.Bind(footerToolbarContainer)
                .For(x => x.Visibility)
                .To(vm => vm.IsBottomBarVisible)
                .WithConversion(visibilityGoneValueConverter);

            // Nothing in this set takes effect until Apply is called.
            bindingToolbar.Apply();
        }

        /// <summary>
        /// Only adds bindings and never calls Apply, so the caller must apply its set afterwards.
        /// Every converter is built with the colour and font values the fields hold at this moment,
        /// so the call must come after SetupView has read the style attributes. Reassigning those
        /// fields later does not change the existing bindings.
        /// </summary>
        protected void AddToolbarBindings<TView, TViewModel2>(MvxFluentBindingDescriptionSet<TView, TViewModel2> bindingSet)
            where TView : MainToolbarView<TViewModel>
            where TViewModel2 : MainToolbarViewModel
        {
            // The side-menu button is optional. When the layout lacks it, the binding is skipped
            // and the field stays null.
            hamburgerButton = FindViewById<ImageButton>(Resource.Id.dashboard_side_menu);
            if (hamburgerButton != null)
            {
                bindingSet.Bind(hamburgerButton)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(hamburgerButton))
                    .To(vm => vm.HamburgerButtonClicked);
            }


            // Each of the six groups follows the same pattern. A click on the group runs its
            // command, and the group's alpha comes from Mode. For example, with Mode equal to
            // Calendar the calendar group gets SelectedAlpha (1) and the dashboard group
            // UnSelectedAlpha (0.8). The icon, tint, label colour and typeface are also derived
            // from Mode.
            bindingSet.Bind(dashboardButtonAndLabel)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(dashboardButtonAndLabel))
                .To(vm => vm.DashboardButtonClicked);

            bindingSet.Bind(dashboardButtonAndLabel)
                .For(x => x.Alpha)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToAlphaConverter(ToolbarMode.Dashboard, selectedIcon: SelectedAlpha, unselectedIcon: UnSelectedAlpha));

            // Only the dashboard passes a drawable whose name marks it as selected; the other
            // groups pass their plain navigation drawables.
            bindingSet.Bind(DashboardButton)
                .For("ImageViewFromResource")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeConverter(ToolbarMode.Dashboard, Resource.Drawable.icon_navigation_home_selected_vector));

            bindingSet.Bind(DashboardButton)
                .For("ImageButtonTintColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.Dashboard, selectedColor, unselectedColor));

            bindingSet.Bind(DashboardButtonLabel)
                .For("FenreVioTextViewTextColorFromColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.Dashboard, selectedColor, unselectedColor));

            bindingSet.Bind(DashboardButtonLabel)
                .For(x => x.Typeface)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToFontConverter(ToolbarMode.Dashboard, selectedFont, unSelectedFont));

            // The calendar group can be hidden through ShowCalendarButton. The dashboard group
            // gets no visibility binding here.
            bindingSet.Bind(calendarButtonAndLabel)
                .For(x => x.Visibility)
                .To(vm => vm.ShowCalendarButton)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(calendarButtonAndLabel)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(calendarButtonAndLabel))
                .To(vm => vm.CalendarButtonClicked);

            bindingSet.Bind(calendarButtonAndLabel)
                .For(x => x.Alpha)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToAlphaConverter(ToolbarMode.Calendar, selectedIcon: SelectedAlpha, unselectedIcon: UnSelectedAlpha));

            // The drawable is picked once, at binding time, from IsTablet. A device-class change
            // after this point would not swap the icon.
            bindingSet.Bind(CalendarButton)
                .For("ImageViewFromResource")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeConverter(ToolbarMode.Calendar, ViewModel.IsTablet ? Resource.Drawable.icon_navigation_calendar_vector : Resource.Drawable.icon_navigation_feed_vector));

            bindingSet.Bind(CalendarButton)
                .For("ImageButtonTintColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.Calendar, selectedColor, unselectedColor));

            bindingSet.Bind(CalendarButtonLabel)
                .For("FenreVioTextViewTextColorFromColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.Calendar, selectedColor, unselectedColor));

            bindingSet.Bind(CalendarButtonLabel)
                .For(x => x.Typeface)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToFontConverter(ToolbarMode.Calendar, selectedFont, unSelectedFont));

            bindingSet.Bind(drawMapButtonAndLabel)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(drawMapButtonAndLabel))
                .To(vm => vm.DrawMapButtonClicked);

            bindingSet.Bind(drawMapButtonAndLabel)
                .For(x => x.Alpha)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToAlphaConverter(ToolbarMode.DrawMap, selectedIcon: SelectedAlpha, unselectedIcon: UnSelectedAlpha));

            bindingSet.Bind(DrawMapButton)
                .For("ImageViewFromResource")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeConverter(ToolbarMode.DrawMap, Resource.Drawable.icon_navigation_draw_map_vector));

            bindingSet.Bind(DrawMapButton)
                .For("ImageButtonTintColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.DrawMap, selectedColor, unselectedColor));

            bindingSet.Bind(DrawMapButtonLabel)
                .For("FenreVioTextViewTextColorFromColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.DrawMap, selectedColor, unselectedColor));

            bindingSet.Bind(DrawMapButtonLabel)
                .For(x => x.Typeface)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToFontConverter(ToolbarMode.DrawMap, selectedFont, unSelectedFont));


            // Visibility is bound on both the button and its group to the same flag, so the image
            // and the whole tappable area hide together. The library, live and challenges groups
            // repeat this with their own flags.
            bindingSet.Bind(DrawMapButton)
                .For("Visibility")
                .To(vm => vm.ShouldShowDrawMapButton)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(drawMapButtonAndLabel)
                .For("Visibility")
                .To(vm => vm.ShouldShowDrawMapButton)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(libraryButtonAndLabel)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(libraryButtonAndLabel))
                .To(vm => vm.LibraryButtonClicked);

            // The library group is matched against ToolbarMode.DrawLibrary, not a separate library
            // mode.
            bindingSet.Bind(libraryButtonAndLabel)
                .For(x => x.Alpha)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToAlphaConverter(ToolbarMode.DrawLibrary, selectedIcon: SelectedAlpha, unselectedIcon: UnSelectedAlpha));

            bindingSet.Bind(LibraryButton)
                .For("ImageViewFromResource")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeConverter(ToolbarMode.DrawLibrary, Resource.Drawable.icon_navigation_library_vector));

            bindingSet.Bind(LibraryButton)
                .For("ImageButtonTintColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.DrawLibrary, selectedColor, unselectedColor));

            bindingSet.Bind(LibraryButtonLabel)
                .For("FenreVioTextViewTextColorFromColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.DrawLibrary, selectedColor, unselectedColor));

            bindingSet.Bind(LibraryButtonLabel)
                .For(x => x.Typeface)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToFontConverter(ToolbarMode.DrawLibrary, selectedFont, unSelectedFont));

            bindingSet.Bind(LibraryButton)
                .For("Visibility")
                .To(vm => vm.IsLibraryButtonEnabled)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(libraryButtonAndLabel)
                .For("Visibility")
                .To(vm => vm.IsLibraryButtonEnabled)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(liveButtonAndLabel)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(liveButtonAndLabel))
                .To(vm => vm.LiveScheduleButtonClicked);

            bindingSet.Bind(liveButtonAndLabel)
                .For(x => x.Alpha)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToAlphaConverter(ToolbarMode.LiveSchedule, selectedIcon: SelectedAlpha, unselectedIcon: UnSelectedAlpha));

            // The live group carries the same set of bindings as the others, with its visibility
            // pair placed before the tint binding.
            bindingSet.Bind(LiveButton)
                .For("ImageViewFromResource")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeConverter(ToolbarMode.LiveSchedule, Resource.Drawable.icon_navigation_live_vector));

            bindingSet.Bind(LiveButton)
                .For("Visibility")
                .To(vm => vm.IsLiveEnabled)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(liveButtonAndLabel)
                .For("Visibility")
                .To(vm => vm.IsLiveEnabled)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(LiveButton)
                .For("ImageButtonTintColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.LiveSchedule, selectedColor, unselectedColor));

            bindingSet.Bind(LiveButtonLabel)
                .For("FenreVioTextViewTextColorFromColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.LiveSchedule, selectedColor, unselectedColor));

            bindingSet.Bind(LiveButtonLabel)
                .For(x => x.Typeface)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToFontConverter(ToolbarMode.LiveSchedule, selectedFont, unSelectedFont));

            bindingSet.Bind(challengesButtonAndLabel)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(challengesButtonAndLabel))
                .To(vm => vm.ChallengesButtonClicked);

            bindingSet.Bind(challengesButtonAndLabel)
                .For(x => x.Alpha)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToAlphaConverter(ToolbarMode.Challenges, selectedIcon: SelectedAlpha, unselectedIcon: UnSelectedAlpha));

            bindingSet.Bind(ChallengesButton)
                .For("ImageViewFromResource")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeConverter(ToolbarMode.Challenges, Resource.Drawable.icon_navigation_challenges_vector));

            bindingSet.Bind(ChallengesButton)
                .For("ImageButtonTintColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.Challenges, selectedColor, unselectedColor));

            bindingSet.Bind(ChallengesButton)
                .For("Visibility")
                .To(vm => vm.ShowChallengesButton)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(challengesButtonAndLabel)
                .For("Visibility")
                .To(vm => vm.ShowChallengesButton)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet.Bind(ChallengesButtonLabel)
                .For("FenreVioTextViewTextColorFromColor")
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToColorConverter(ToolbarMode.Challenges, selectedColor, unselectedColor));

            bindingSet.Bind(ChallengesButtonLabel)
                .For(x => x.Typeface)
                .To(vm => vm.Mode)
                .WithConversion(new ToolbarModeToFontConverter(ToolbarMode.Challenges, selectedFont, unSelectedFont));

            // This label's text depends only on IsTrophyCaseEnabled, which is why SetupView leaves
            // it unset.
            bindingSet.Bind(ChallengesButtonLabel)
                .For(x => x.Text)
                .To(vm => vm.IsTrophyCaseEnabled)
                .WithConversion(new IsTrophyCaseEnabledToChallengesButtonLabelTextConverter());

            // The shadow view is optional here. When it is present, its visibility follows
            // ConnectedToInternet one way, from view model to view.
            RelativeLayout shadow = FindViewById<RelativeLayout>(Resource.Id.footer_toolbar_shadowdrop);
            if (shadow != null)
            {
                bindingSet.Bind(shadow)
                    .For(x => x.Visibility)
                    .To(vm => vm.ConnectedToInternet)
                    .OneWay()
                    .WithConversion(new VisibilityGoneValueConverter());
            }

            // The dimension is read once. BoolToFloatValueConverter maps ShowHeaderShadow onto
            // this value for the toolbar's elevation.
            float elevation = Resources.GetDimension(Resource.Dimension.toolbar_elevation);

            // This binds to the view model's ShowHeaderDivider rather than this class's virtual
            // property of the same name. It uses the invisible converter, where the other
            // visibility bindings use the gone converter.
            bindingSet.Bind(headerDivider)
                .For("Visibility")
                .To(vm => vm.ShowHeaderDivider)
                .OneWay()
                .WithConversion(new VisibilityInvisibleValueConverter());

            bindingSet.Bind(toolbar)
                .For(x => x.Elevation)
                .To(vm => vm.ShowHeaderShadow)
                .OneWay()
                .WithConversion(new BoolToFloatValueConverter(elevation));
        }

        /// <summary>
        /// When GoToDashboardOnBackPressed is true, the method returns before base.OnBackPressed,
        /// so the platform back handling never runs. If ViewModel or its command is null, the press
        /// does nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            if (GoToDashboardOnBackPressed)
            {
                ViewModel?.DashboardButtonClicked?.Execute(null);
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Without internet it returns without loading. Otherwise it loads the view model's current
        /// WebviewUrl value, and it skips the load if no WebView exists yet.
        /// </summary>
        public virtual void WhenNeedsWebViewSetup(bool hasInternet)
        {
            if (hasInternet == false)
            {
                return;
            }

            WebView?.LoadUrl(ViewModel.WebviewUrl.Value);
        }

        /// <summary>
        /// The base handling runs first, so the check sees the fragment map as it stands after the
        /// close. If any remaining fragment is an IProfileToolbarDialog, Mode is kept. Otherwise
        /// ResetMode returns the toolbar selection to its reset state.
        /// </summary>
        protected override void DialogClosed(ShireDialogFragment dialogFragment)
        {
            base.DialogClosed(dialogFragment);

            if (vmTypeToFragment.Any(x => x.Value is IProfileToolbarDialog))
            {
                return;
            }

            ViewModel?.ResetMode();
        }

        /// <summary>
        /// The base cleanup runs first. Then each view looked up in SetupView or AddToolbarBindings
        /// is disposed and its reference nulled. Because of the null-conditional calls, views never
        /// found, or already cleaned, are skipped, and a second call does nothing for them.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            DashboardButton?.Dispose();
            DashboardButton = null;

            CalendarButton?.Dispose();
            CalendarButton = null;

            DrawMapButton?.Dispose();
            DrawMapButton = null;

            LibraryButton?.Dispose();
            LibraryButton = null;

            LiveButton?.Dispose();
            LiveButton = null;

            ChallengesButton?.Dispose();
            ChallengesButton = null;

            DashboardButtonLabel?.Dispose();
            DashboardButtonLabel = null;

            CalendarButtonLabel?.Dispose();
            CalendarButtonLabel = null;

            DrawMapButtonLabel?.Dispose();
            DrawMapButtonLabel = null;

            LibraryButtonLabel?.Dispose();
            LibraryButtonLabel = null;

            LiveButtonLabel?.Dispose();
            LiveButtonLabel = null;

            ChallengesButtonLabel?.Dispose();
            ChallengesButtonLabel = null;

            dashboardButtonAndLabel?.Dispose();
            dashboardButtonAndLabel = null;

            calendarButtonAndLabel?.Dispose();
            calendarButtonAndLabel = null;

            drawMapButtonAndLabel?.Dispose();
            drawMapButtonAndLabel = null;

            libraryButtonAndLabel?.Dispose();
            libraryButtonAndLabel = null;

            liveButtonAndLabel?.Dispose();
            liveButtonAndLabel = null;

            challengesButtonAndLabel?.Dispose();
            challengesButtonAndLabel = null;

            environmentLabelTablet?.Dispose();
            environmentLabelTablet = null;

            versionLabelTablet?.Dispose();
            versionLabelTablet = null;

            environmentLabelPhone?.Dispose();
            environmentLabelPhone = null;

            versionLabelPhone?.Dispose();
            versionLabelPhone = null;

            // The side-menu button may already be null when the layout had none, and the
            // null-conditional call covers that.
            hamburgerButton?.Dispose();
            hamburgerButton = null;
        }
    }
}
