/*
 * Activity that lists legal documents as SettingsItem rows, each with a localized title and a
 * click bound to the view-model command that opens that document. The music disclaimer row's
 * visibility follows IsFeedFmFeatureEnabledForDevice. The subscription terms row and its divider
 * both follow ShouldShowSubscriptionTerms, converted through one shared
 * VisibilityGoneValueConverter. The toolbar back button closes the view model.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.Legal;

namespace Wolf.Android.Views.Settings.Legal
{
	[Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.UiMode)]
	public class LegalListView : BaseActivity<LegalListViewModel>
	{

		/// <summary>
		/// The tablet flag selects between two layouts, which must both contain every id looked up
		/// in SetupView.
		/// </summary>
		protected override int LayoutResId
		{
			get
			{
				return !IsTablet ? Resource.Layout.activity_settings_legal_list :
					Resource.Layout.activity_settings_legal_list_tablet;
			}
		}

		protected override void SetupView()
		{
			base.SetupView();
			// The toolbar title is set directly rather than bound, since it never changes while
			// the screen is open.
			Toolbar.TitleText = AppStrings.settings_legal;

			var bindingSet = this.CreateBindingSet<LegalListView, LegalListViewModel>();

			SettingsItem legaltermsofuse = FindViewById<SettingsItem>(Resource.Id.settingslegallist_termsofuse);
			SettingsItem legalprivacynotice = FindViewById<SettingsItem>(Resource.Id.settingslegallist_privacynotice);
			SettingsItem legalmedicaldisclaimer = FindViewById<SettingsItem>(Resource.Id.settingslegallist_medicaldisclaimer);
			SettingsItem legalsubscriptionterms = FindViewById<SettingsItem>(Resource.Id.settingslegallist_subscriptionterms);
			SettingsItem legalmusicdisclaimer = FindViewById<SettingsItem>(Resource.Id.settingslegallist_musicdisclaimers);
			// A plain View rather than a SettingsItem; it is bound to the same flag as the
			// subscription terms row so the divider never remains without its row.
			View legalsubscriptiondivider = FindViewById<View>(Resource.Id.settingslegallist_divider1);
			SettingsItem termsOfMembership = FindViewById<SettingsItem>(Resource.Id.settingslegallist_termsOfMembership);

			legaltermsofuse.Title = AppStrings.settings_legal_termsofuse_title;
			legalprivacynotice.Title = AppStrings.settings_legal_privacynotice_title;
			legalmedicaldisclaimer.Title = AppStrings.settings_legal_medicaldisclaimer_title;
			legalsubscriptionterms.Title = AppStrings.settings_legal_subscription_title;
			legalmusicdisclaimer.Title = AppStrings.settings_legal_music_title;
			termsOfMembership.Title = AppStrings.settings_legal_termsofmembership_title;

			// One converter instance serves all three visibility bindings below.
			VisibilityGoneValueConverter visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);
			bindingSet.Bind(legaltermsofuse).For(MvxBindingHelpers.ClickEvent(legaltermsofuse)).To(vm => vm.OpenTermsofUseScreen);
			bindingSet.Bind(legalprivacynotice).For(MvxBindingHelpers.ClickEvent(legalprivacynotice)).To(vm => vm.OpenPrivacyPolicyScreen);
			bindingSet.Bind(legalmedicaldisclaimer).For(MvxBindingHelpers.ClickEvent(legalmedicaldisclaimer)).To(vm => vm.OpenMedicalDisclaimerScreen);
			bindingSet.Bind(legalsubscriptionterms).For(MvxBindingHelpers.ClickEvent(legalsubscriptionterms)).To(vm => vm.OpenSubscriptionTermsScreen);
			bindingSet.Bind(termsOfMembership).For(MvxBindingHelpers.ClickEvent(termsOfMembership)).To(vm => vm.OpenTermsOfMembershipScreen);
			bindingSet.Bind(legalmusicdisclaimer).For(MvxBindingHelpers.ClickEvent(legalmusicdisclaimer)).To(vm => vm.OpenMusicDisclaimerScreen);

			// Click and visibility bindings on the same row are independent; a hidden row keeps
			// its click binding.
			bindingSet.Bind(legalmusicdisclaimer).For(v => v.Visibility).To(vm => vm.IsFeedFmFeatureEnabledForDevice).WithConversion(visibilityGoneValueConverter, null);
			bindingSet.Bind(legalsubscriptionterms).For(v => v.Visibility).To(vm => vm.ShouldShowSubscriptionTerms).WithConversion(visibilityGoneValueConverter, null);
			bindingSet.Bind(legalsubscriptiondivider).For(v => v.Visibility).To(vm => vm.ShouldShowSubscriptionTerms).WithConversion(visibilityGoneValueConverter, null);

			bindingSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);
			// Apply is called once, after every binding is declared, so all of them take effect
			// together.
			bindingSet.Apply();
		}
	}
}
