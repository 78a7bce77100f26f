/*
 * Hosts the pre-login marketing page and overlays fragments on it. SetupView sizes the top panel
 * to the screen, fills static texts, and binds the join and login actions and a benefits grid to
 * the view model. AddFragment slides a fragment into the animation parent and hides the bottom
 * panel and scroll hint. AnimateFragmentOut, used by back, close and Dismiss, removes the fragment
 * and shows them again. The currentFragment field ties these steps together. Any touch hides the
 * soft keyboard, and CleanUp disposes the grid, its adapter and the cached views.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using System.Collections.Generic;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Controls;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin;
using Wolf.Core.ViewModels.PreLogin;
using Shire.Core.ShireMvx;
using Shire.Android.ShireMvx;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Views.Prelogin
{
	[Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class PreLoginPagerView : BaseActivity<PreLoginPagerViewModel>, IDismissible
	{
		protected override int LayoutResId => Resource.Layout.registration_main_view;
        protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

		View bottomPanel;
		/// <summary>
		/// Holds the fragment currently shown over the page, or null when none is shown. It decides
		/// whether AddFragment plays an exit animation and whether back does anything.
		/// </summary>
		AndroidX.Fragment.App.Fragment currentFragment;

		// New Join
		FenrevioTextView scrollForBenefitsText;
		BasicImageView scrollForBenefitsImage;

		// Top Section
		BasicImageView fenrevioLogo;
		FenrevioTextView title;
		FenrevioTextView registrationTopBody;

		// Benefits Section
		FenrevioTextView registrationBenefitsTitle;
		FenrevioTextView registrationBenefitsBody;

		FenrevioTextView testimonial;
		FenrevioTextView testimonialName;

		FenrevioTextView joinFenrevioNow;
		TypefaceButton joinButton;
		TypefaceButton loginButton;
		FenrevioTextView noSignInButton;
		TypefaceButton joinNowButton;
		CardView joinLayout;
		MvxGridView grid;

		protected override void OnCreate(Bundle bundle)
		{
            var decorView = Window?.DecorView;
            if (decorView != null)
			{
				// The fullscreen flag is applied to the decor view before base creation, which
				// hides the status bar on this screen.
				var uiOptions = (int)SystemUiFlags.Fullscreen;
				decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
			}

			base.OnCreate(bundle);
		}

		public override bool DispatchTouchEvent(MotionEvent ev)
		{
			var imm = (global::Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
			// Whenever an input method is accepting text, any touch hides the keyboard. The event
			// is still dispatched normally afterwards.
			if (imm.IsAcceptingText)
			{
				// With no focused view, the window token is taken from the root content view.
				var view = CurrentFocus ?? FindViewById<View>(Android.Resource.Id.Content);
				imm.HideSoftInputFromWindow(view.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.None);
			}

			return base.DispatchTouchEvent(ev);
		}

		protected override void SetupView()
		{
			base.SetupView();
			bottomPanel = FindViewById(Resource.Id.registration_bottom_panel);

			var animationParentView = FindViewById(Resource.Id.fragment_animation_parent);
            // With no outline provider, the fragment container has no outline, so it casts no
            // elevation shadow.
            animationParentView.OutlineProvider = null;

			// This view is taller on bigger screens, so we adjust this background image to cover the view
			SetupTopPanelBasedOnScreenSize();

			fenrevioLogo = FindViewById<BasicImageView>(Resource.Id.registration_logo);

			joinButton = FindViewById<TypefaceButton>(Resource.Id.registration_join_button);
			joinButton.Text = AppStrings.pre_login_join;
			loginButton = FindViewById<TypefaceButton>(Resource.Id.registration_login_button);
			loginButton.Text = AppStrings.pre_login_log_in;
            noSignInButton = FindViewById<FenrevioTextView>(Resource.Id.registration_no_signin);
			// SkipText is read once rather than bound, so later changes to it do not reach the
			// link text.
			var noSignInButtonHighlightedText = ViewModel.SkipText.Value;

            FenrevioLinkText.SetLinkText(ViewModel.GoToSkip,
				noSignInButton,
				Colors.NamedFFFFFFCC,
				noSignInButtonHighlightedText,
				0, 
				-1,
				true);

			joinNowButton = FindViewById<TypefaceButton>(Resource.Id.registration_join_now);
			joinNowButton.Text = AppStrings.registration_join_now;

			scrollForBenefitsText = FindViewById<FenrevioTextView>(Resource.Id.scroll_to_learn_more_text);
			scrollForBenefitsText.Text = AppStrings.registration_scroll_for_more;

			scrollForBenefitsImage = FindViewById<BasicImageView>(Resource.Id.scroll_to_learn_more_arrow);

			// Top Section
			title = FindViewById<FenrevioTextView>(Resource.Id.registration_title);
			title.Text = AppStrings.prelogin_train_harder;

			registrationTopBody = FindViewById<FenrevioTextView>(Resource.Id.registration_description);
			registrationTopBody.Text = AppStrings.prelogin_train_subtitle;

			// Benefits Section
			registrationBenefitsTitle = FindViewById<FenrevioTextView>(Resource.Id.registration_benefits_title);
			registrationBenefitsTitle.Text = AppStrings.registration_benefits_title;
			
			registrationBenefitsBody = FindViewById<FenrevioTextView>(Resource.Id.registration_benefits_description);
			registrationBenefitsBody.Text = AppStrings.registration_benefits_description;

			testimonial = FindViewById<FenrevioTextView>(Resource.Id.registration_testimonial);
			testimonial.Text = AppStrings.registration_testimonial;
			
			testimonialName = FindViewById<FenrevioTextView>(Resource.Id.registration_testimonial_name);
			testimonialName.Text = AppStrings.registration_testimonial_name;

			joinFenrevioNow = FindViewById<FenrevioTextView>(Resource.Id.registration_join_coach_now);
			joinFenrevioNow.Text = AppStrings.registration_join_coach_now;

			joinLayout = FindViewById<CardView>(Resource.Id.registration_join_layout);
			grid = FindViewById<MvxGridView>(Resource.Id.registration_benefits_grid);

			// TryResolve leaves deviceInfo null when the service is not registered, and a null
			// value falls back to the phone cell layout.
			Mvx.TryResolve(out IDeviceInformation deviceInfo);
			var gridViewTemplateId = deviceInfo != null && deviceInfo.IsTablet ? Resource.Layout.controls_registration_benefit_tablet : Resource.Layout.controls_registration_benefit;

			var benefitsAdapter = new BenefitsAdapter(this, BindingContext as IMvxAndroidBindingContext, gridViewTemplateId);
			grid.Adapter = benefitsAdapter;

			// One converter instance serves both AllowJoin visibility bindings, so the join button
			// and the join card show and hide together.
			var adapter = new VisibilityGoneValueConverter(false);

			var set = this.CreateBindingSet<PreLoginPagerView, PreLoginPagerViewModel>();
			set.Bind(joinButton)
			   .For(MvxBindingHelpers.ClickEvent(joinButton))
			   .To(vm => vm.GoToJoin);
			set.Bind(joinButton)
			   .For(x => x.Visibility)
			   .To(vm => vm.AllowJoin)
			   .WithConversion(adapter);
			
			set.Bind(loginButton)
			   .For(MvxBindingHelpers.ClickEvent(loginButton))
			   .To(vm => vm.GoToLogin);

			set.Bind(joinLayout)
			   .For(x => x.Visibility)
			   .To(vm => vm.AllowJoin)
			   .WithConversion(adapter);
			
			// Both the join button and the join-now button run the same GoToJoin command.
			set.Bind(joinNowButton)
			   .For(MvxBindingHelpers.ClickEvent(joinNowButton))
			   .To(vm => vm.GoToJoin);

			// The grid's items come from BenefitsList, and the BenefitsAdapter set above builds a
			// cell for each item.
			set.Bind(grid)
			   .For(v => v.ItemsSource)
			   .To(vm => vm.BenefitsList);

			set.Apply();
		}

		protected override void CleanUp()
		{
			base.CleanUp();

            // The adapter is disposed before the grid because disposing it also disposes every
            // cell it created. Both references are then cleared.
            if (grid != null)
			{
				grid.Adapter?.Dispose();
				grid.Adapter = null;
                grid.Dispose();
                grid = null;
			}

			// Each cached view is disposed and its field takes the value DisposeSafe returns.
			scrollForBenefitsText = scrollForBenefitsText.DisposeSafe();

			scrollForBenefitsImage = scrollForBenefitsImage.DisposeSafe();

			fenrevioLogo = fenrevioLogo.DisposeSafe();

			title = title.DisposeSafe();
			registrationTopBody = registrationTopBody.DisposeSafe();

			registrationBenefitsTitle = registrationBenefitsTitle.DisposeSafe();
			registrationBenefitsBody = registrationBenefitsBody.DisposeSafe();
			testimonial = testimonial.DisposeSafe();
			testimonialName = testimonialName.DisposeSafe();
			joinFenrevioNow = joinFenrevioNow.DisposeSafe();
			joinButton = joinButton.DisposeSafe();
			loginButton = loginButton.DisposeSafe();
			noSignInButton = noSignInButton.DisposeSafe();
			joinNowButton = joinNowButton.DisposeSafe();
		}

		void SetupTopPanelBasedOnScreenSize()
		{
			// Get the real height and width of the device
			DisplayMetrics realDisplayMetrics = new DisplayMetrics();
			WindowManager.DefaultDisplay.GetRealMetrics(realDisplayMetrics);

			// Get the height and width after software navigation buttons are removed from view
			DisplayMetrics displayMetrics = new DisplayMetrics();
			WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

			// The navigation bar height is the real display height minus the app display height.
			// For example, 1920 minus 1794 gives 126 px. Devices reporting IsBuiltIn count it as 0
			// px, so their panel uses the full real height.
			var softwareNavHeight =  Mvx.Resolve<IDeviceInformation>().IsBuiltIn ? 0 : realDisplayMetrics.HeightPixels - displayMetrics.HeightPixels;

			var topPanelLayout = FindViewById(Resource.Id.registration_top_panel);
			// The top panel fills exactly one screen, 1920 minus 126 gives 1794 px in the example,
			// so the benefits section starts just below the visible area.
			topPanelLayout.LayoutParameters = new LinearLayout.LayoutParams(realDisplayMetrics.WidthPixels, realDisplayMetrics.HeightPixels - softwareNavHeight);

			var mainBackground = FindViewById<BetterImageView>(Resource.Id.registration_main_background);
			mainBackground.ResourceId = Resource.Drawable.locked_presentation_viewpager_01;
		}

		protected override void AddFragment(ShireFragment fragment)
		{
			// The bottom panel and scroll hint are hidden while a fragment covers the page.
			SetScrollSpecificControlsVisibility(ViewStates.Gone);
			SupportFragmentManager.BeginTransaction()
								  .SetCustomAnimations(Resource.Animation.slide_up, currentFragment == null ? 0 : Resource.Animation.slide_down)
								  .Replace(Resource.Id.fragment_animation_parent, fragment)
								  .Commit();
			currentFragment = fragment;
		}

		public override void CloseFragment(MvvmCross.Core.ViewModels.IMvxViewModel fragmentViewModel)
		{
			base.CloseFragment(fragmentViewModel);
			// After base closing, the fragment is slid out and the page controls come back.
			AnimateFragmentOut();
		}

		public override void OnBackPressed()
		{
			// Back only removes a shown fragment. It never calls base, so the back key does not
			// leave this activity.
			if (currentFragment != null)
			{
				AnimateFragmentOut();
			}
		}

		void AnimateFragmentOut()
		{
			SupportFragmentManager.BeginTransaction()
								  .SetCustomAnimations(Resource.Animation.slide_up, Resource.Animation.slide_down)
								  .Remove(currentFragment)
								  .Commit();
			// Clearing the field before restoring visibility makes the next AddFragment treat the
			// page as empty.
			currentFragment = null;
			SetScrollSpecificControlsVisibility(ViewStates.Visible);
		}

		void SetScrollSpecificControlsVisibility(ViewStates visibility)
		{
			// This is skipped until SetupView has assigned the bottom panel. The two scroll-hint
			// views are looked up in that same SetupView call.
			if (bottomPanel != null)
			{
				bottomPanel.Visibility = visibility;
				scrollForBenefitsText.Visibility = visibility;
				scrollForBenefitsImage.Visibility = visibility;
			}
		}

		public void Dismiss()
		{
			// Dismissing via IDismissible slides the shown fragment out, the same way back does.
			AnimateFragmentOut();
		}

		/// <summary>
		/// Creates a RegistrationBenefitCell for each grid item and remembers every cell so it can
		/// be disposed along with the adapter.
		/// </summary>
		class BenefitsAdapter : MvxListViewAdapter<BenefitsModel>
        {
			List<RegistrationBenefitCell> cells = new List<RegistrationBenefitCell>();

			/// <summary>
			/// This is the handle constructor that Xamarin uses when re-wrapping an existing Java
			/// adapter object.
			/// </summary>
			public BenefitsAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			  : base(javaReference, transfer)
			{
			}

			public BenefitsAdapter(Context context, IMvxAndroidBindingContext bindingContext, int layoutResId)
			  : base(context, bindingContext, layoutResId)
			{
			}

			protected override IMvxListItemView CreateViewBasedOnInfo(BenefitsModel dataContext, int templateId)
			{
				// The cell type is the same whatever templateId is passed in, and the cell's data
				// context is set before it is stored.
				var retVal = new RegistrationBenefitCell(Context);
                retVal.DataContext = dataContext;
				cells.Add(retVal);
				return retVal;
			}

			protected override void Dispose(bool disposing)
			{
				// Cells are disposed only on an explicit Dispose, after which the list is cleared
				// and released.
				if (disposing)
				{
					foreach (var c in cells)
					{
						c.Dispose();
					}

					cells.Clear();
					cells = null;
				}

				base.Dispose(disposing);
			}
		}
	}
}
