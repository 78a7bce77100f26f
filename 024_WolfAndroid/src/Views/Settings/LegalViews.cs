/*
 * Declares two settings screens that show legal pages in the base web view and let the toolbar
 * back button run the view model's close command through an MvvmCross binding set.
 */
using Android.App;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Settings.Legal;


namespace Wolf.Android.Views.Settings {

  /// <summary>
  /// SensorLandscape lets the device sensor flip the screen between both landscape directions but
  /// never into portrait.
  /// </summary>
  [Activity(Theme = "@style/SettingsTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.SensorLandscape)]
  public class PrivacyPolicyView : BaseCloseableWebViewView<PrivacyPolicyViewModel> {

    protected override void SetupView() {
      base.SetupView();
      // Bindings are made after the base setup, and none take effect until Apply runs.
      var set = this.CreateBindingSet<PrivacyPolicyView, PrivacyPolicyViewModel>();
      set.Bind(Toolbar.BackButton).For(Toolbar.BackButton.ClickEvent()).To(vm => vm.CloseViewModel);
      set.Apply();
    }
  }

  [Activity(Theme = "@style/SettingsTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.SensorLandscape)]
  public class TermsOfUseView : BaseCloseableWebViewView<TermsOfUseViewModel> {

    protected override void SetupView() {
      base.SetupView();
      var set = this.CreateBindingSet<TermsOfUseView, PrivacyPolicyViewModel>();
      set.Bind(Toolbar.BackButton).For(Toolbar.BackButton.ClickEvent()).To(vm => vm.CloseViewModel);
      set.Apply();
    }
  }
}
