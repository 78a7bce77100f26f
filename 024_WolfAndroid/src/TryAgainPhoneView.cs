/*
 * Shows a non-cancelable retry dialog on phones, driven by TryAgainViewModel. It can show an error
 * title, a sub-title and five numbered tip rows, each with an optional clickable link, plus a
 * retry control and a close button. ApplyBindings finds every widget in the already inflated View
 * and copies the retry label once. It then records the text, visibility and click bindings in one
 * binding set and applies that set at the end. A shared flag makes the whole setup run at most
 * once per view instance.
 */
namespace Wolf.Android
{
   using Wolf.Core.ViewModels.Dialogs.TryAgain;
   using MvvmCross.Binding.BindingContext;
   using MvvmCross.Platform.Converters;
   using MvvmCross.Plugins.Visibility;
   using Shire.Android.Converters;
   using Shire.Android.Controls;

   /// <summary>
   /// Ties this view to the phone form factor and to TryAgainViewModel, so TryAgainViewModel is the
   /// type of ViewModel used in the bindings below.
   /// </summary>
   [Shire.Core.ShireMvx.Platform(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.Phone, typeof(TryAgainViewModel))]
   public class TryAgainPhoneView : Wolf.Android.Views.Ble.BaseBleView<TryAgainViewModel>
   {
      /// <summary>
      /// Names the dialog layout resource; every Resource.Id looked up in ApplyBindings is expected
      /// to exist in it.
      /// </summary>
      protected override int LayoutId => Resource.Layout.Fragment_Dialog_TryAgain;

      /// <summary>
      /// canClose only affects the click wiring of the close button, and only on the first call,
      /// because later calls return at the guard.
      /// </summary>
      protected override void ApplyBindings(bool canClose)
      {
         // The flag is set before any binding work, so a second call returns here even if the
         // first call threw partway through. Without this guard, calling twice would attach
         // duplicate bindings and duplicate click handlers.
         if (this.bindingsApplied)
            return;

         this.bindingsApplied = true;

         // Turns off the standard cancel gestures, so the dialog stays open until a bound command
         // such as Dismiss or Retry acts.
         this.Cancelable = false;

         // FindViewById needs this.View to be non-null, so this method must run after the layout
         // has been inflated.
         var mainTitleView = this.View.FindViewById<FenrevioTextView>(Resource.Id.main_title);
         var retryBarView = this.View.FindViewById<FenrevioTextView>(Resource.Id.RetryTextView);
         var buttonRetryView = this.View.FindViewById<global::Android.Widget.ImageButton>(Resource.Id.ButtonRetry);
         var errorTitleView = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTitleView);
         var errorTip1View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTip1View);
         var errorTipLink1View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTipLink1View);
         var errorTip2View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTip2View);
         var errorTipLink2View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTipLink2View);
         var errorTip3View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTip3View);
         var errorTipLink3View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTipLink3View);
         var errorTip4View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTip4View);
         var errorTipLink4View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTipLink4View);
         var errorTip5View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTip5View);
         var errorTipLink5View = this.View.FindViewById<FenrevioTextView>(Resource.Id.ErrorTipLink5View);
         // Copied once rather than bound, so later changes to ButtonText are not shown.
         retryBarView.Text = ViewModel.ButtonText.Value;

         var onBluetoothOffView = this.View.FindViewById(Resource.Id.on_bluetooth_off);
         var onWifiOffView = this.View.FindViewById(Resource.Id.on_wifi_off);
         // A single converter instance is shared by every title, tip and link visibility binding
         // below.
         var visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);
         var bindings = this.CreateBindingSet<TryAgainPhoneView, TryAgainViewModel>();
         // When canClose is false, the button gets no click binding at all, yet its visibility is
         // still bound to CanClose on the next line.
         if (canClose)
            bindings.Bind(buttonRetryView).For(MvxBindingHelpers.ClickEvent(buttonRetryView)).To(vm => vm.Dismiss);
         // Converts the CanClose value to a View visibility through the stock MvvmCross visibility
         // converter rather than the shared one.
         bindings.Bind(buttonRetryView).For(v => (object) v.Visibility).To(vm => vm.CanClose).WithConversion((IMvxValueConverter) new MvxVisibilityValueConverter());
         // The retry label itself is the tap target that runs the Retry command.
         bindings.Bind(retryBarView).For(MvxBindingHelpers.ClickEvent(retryBarView)).To(vm => vm.Retry);
         bindings.Bind(mainTitleView).For(x => (object) x.Text).To(vm => vm.ErrorText).OneWay();
         bindings.Bind(mainTitleView).For(x => (object) x.Visibility).To(vm => vm.HasErrorText).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTitleView).For(x => (object) x.Text).To(vm => vm.ErrorSubText).OneWay();
         // Tip rows 1 to 5 follow the same pattern. The tip text comes from ErrorTipN and its
         // visibility from HasErrorTipN. The link gets its text, visibility and click command
         // FirstLinkClicked to FifthLinkClicked.
         bindings.Bind(errorTip1View).For(x => (object) x.Text).To(vm => vm.ErrorTip1).OneWay();
         bindings.Bind(errorTip1View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip1).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink1View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip1).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink1View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTipLink1).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink1View).For(x => (object) x.Text).To(vm => vm.ErrorTipLink1).OneWay();
         bindings.Bind(errorTipLink1View).For(MvxBindingHelpers.ClickEvent(errorTipLink1View)).To(vm => vm.FirstLinkClicked).OneWay();
         bindings.Bind(errorTip2View).For(x => (object) x.Text).To(vm => vm.ErrorTip2).OneWay();
         bindings.Bind(errorTip2View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip2).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink2View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip2).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink2View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTipLink2).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink2View).For(x => (object) x.Text).To(vm => vm.ErrorTipLink2).OneWay();
         bindings.Bind(errorTipLink2View).For(MvxBindingHelpers.ClickEvent(errorTipLink2View)).To(vm => vm.SecondLinkClicked).OneWay();
         bindings.Bind(errorTip3View).For(x => (object) x.Text).To(vm => vm.ErrorTip3).OneWay();
         bindings.Bind(errorTip3View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip3).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink3View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip3).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink3View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTipLink3).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink3View).For(x => (object) x.Text).To(vm => vm.ErrorTipLink3).OneWay();
         bindings.Bind(errorTipLink3View).For(MvxBindingHelpers.ClickEvent(errorTipLink3View)).To(vm => vm.ThirdLinkClicked).OneWay();
         bindings.Bind(errorTip4View).For(x => (object) x.Text).To(vm => vm.ErrorTip4).OneWay();
         bindings.Bind(errorTip4View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip4).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink4View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip4).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink4View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTipLink4).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink4View).For(x => (object) x.Text).To(vm => vm.ErrorTipLink4).OneWay();
         bindings.Bind(errorTipLink4View).For(MvxBindingHelpers.ClickEvent(errorTipLink4View)).To(vm => vm.FourthLinkClicked).OneWay();
         bindings.Bind(errorTip5View).For(x => (object) x.Text).To(vm => vm.ErrorTip5).OneWay();
         bindings.Bind(errorTip5View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip5).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink5View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTip5).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink5View).For(x => (object) x.Visibility).To(vm => (object) vm.HasErrorTipLink5).WithConversion((IMvxValueConverter) visibilityGoneValueConverter);
         bindings.Bind(errorTipLink5View).For(x => (object) x.Text).To(vm => vm.ErrorTipLink5).OneWay();
         bindings.Bind(errorTipLink5View).For(MvxBindingHelpers.ClickEvent(errorTipLink5View)).To(vm => vm.FifthLinkClicked).OneWay();
         // A separate converter type from the one used for the tips, used only by the two bindings
         // that follow.
         var bindingHelper = new VisibilityInvisibleValueConverter(false);
         // Both the Bluetooth-off and Wi-Fi-off views take their visibility from IsTablet through
         // the same converter.
         bindings.Bind(onBluetoothOffView).For(x => (object) x.Visibility).To(vm => (object) vm.IsTablet).WithConversion((IMvxValueConverter) bindingHelper);
         bindings.Bind(onWifiOffView).For(x => (object) x.Visibility).To(vm => (object) vm.IsTablet).WithConversion((IMvxValueConverter) bindingHelper);
         // None of the bindings recorded above take effect until this call.
         bindings.Apply();
      }

      /// <summary>
      /// Empty override, so this view adds no teardown of its own.
      /// </summary>
      protected override void CleanUp()
      {
      }
   }
}
