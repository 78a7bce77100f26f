/*
 * First screen of the machine setup flow, offering activation, login or cancel. Login opens the
 * login screen and cancel goes to the dashboard. Activate taps are passed to a
 * MultiClickSecretGesture built with two actions: one opens the activation screen and the other
 * opens secret settings. Showing the view preloads the activation and login pages with the shared
 * onboarding configs.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Wolf.Core.NavObjects;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using fenreVio.Api;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using System.Reactive.Subjects;
using Shire.Core.ShireMvx;

namespace Wolf.Core.ViewModels.Onboarding
{
	/// <summary>
	/// View model used for the first screen of the wifi selection flow, where the user may choose to activate their
	/// machine and log in
	/// </summary>
	public class OnboardingLandingViewModel : BaseInternetConnectionViewModel, ISingletonScreen
	{
		#region Members

		MultiClickSecretGesture secretEquipmentApi;

		protected Subject<bool> ShouldShowWiFiDialog = new Subject<bool> ();

		IFenrevioApiService apiService;

		#endregion

		#region Bindings

		public ICommand ActivateTapped
		{
			// Each read of these command properties builds a new MvxCommand.
			get { return new MvxCommand (OnActivateTapped); }
		}

		public ICommand LoginTapped
		{
			get { return new MvxCommand (OnLoginTapped); }
		}

		public IMvxCommand CancelTapped
		{
			get { return new MvxCommand (OnCancelTapped); }
		}

		public IObservable<bool> ShouldShowWiFiDialogChanged
		{
			get { return ShouldShowWiFiDialog; }
		}

		/// <summary>
		/// Filled from PreLoginNavObject.AllowCancel in Init.
		/// </summary>
		public INC<bool> AllowCancel = new NC<bool> ();

		public string TitleText => AppStrings.onboarding_landing_title;

		/// <summary>
		/// The activate button's text.
		/// </summary>
		public string CtaText => AppStrings.onboarding_landing_cta;

		#endregion

		protected override bool OverrideNoInternetDisplayTablets 
		{
			get
			{
				return true;
			}
		}

		public override string LogTag
		{
			get
			{
				return "Onboarding";
			}
		}

		#region Constructor

		public OnboardingLandingViewModel (ILocalSettings localSettings, IFenrevioApiService apiService) : base (localSettings)
		{
			this.apiService = apiService;
			Action act1 = () => ShowViewModel<OnboardingActivateViewModel> ();
			Action act2 = () => ShowViewModel<SecretSettingsViewModel> ();

			// The gesture holds both navigations and the count 10; which action runs for a given
			// tap is decided inside it, not here.
			secretEquipmentApi = new MultiClickSecretGesture (act1, act2, 10);
		}

		public void Init (PreLoginNavObject nav)
		{
			AllowCancel.Value = nav.AllowCancel;
		}

		public override Task OnViewShown ()
		{
			// webViewStore comes from the base class. Both pages are preloaded with 45, the same
			// as the other onboarding preloads.
			webViewStore.PreloadWebView (OnboardingActivateViewModel.WebViewUrl, BaseOnboardingViewModel.GetWebViewConfigs (), 45);
			webViewStore.PreloadWebView (OnboardingLoginViewModel.WebViewUrl, BaseOnboardingViewModel.GetWebViewConfigs (), 45);
			return base.OnViewShown ();
		}

		#endregion

		#region Commands

		public void OnActivateTapped ()
		{
			// The activate tap never navigates directly; it only updates the gesture, which runs
			// one of its actions.
			secretEquipmentApi.Update ();
		}

		public void OnLoginTapped ()
		{
			ShowViewModel<OnboardingLoginViewModel> ();
		}

		void OnCancelTapped ()
		{
			// Cancel leaves onboarding for the dashboard whatever AllowCancel holds.
			NavigateToDashboardViewModel ();
		}
		#endregion
	}
}
