/*
 * Shows a retry dialog with an error header, a subheader and up to five error tips, each with an
 * optional clickable link, all driven by TryAgainViewModel. ApplyBindings finds child views in the
 * inflated layout, gathers their bindings into one MvvmCross binding set and applies it at the
 * end. The inherited bindingsApplied flag keeps it from binding twice. The canClose argument
 * decides whether the close button gets a click binding, while its visibility follows the view
 * model's CanClose on its own.
 */
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Views.Ble;

namespace Wolf.Android.Views.Dialogs
{
    [Platform(PlatformAttribute.FormFactorType.All, typeof(Core.ViewModels.Dialogs.TryAgain.TryAgainViewModel))]
    public class TryAgainView : BaseBleView<Core.ViewModels.Dialogs.TryAgain.TryAgainViewModel>
    {
        /// <summary>
        /// Every id that ApplyBindings looks up must exist in this layout, because each
        /// FindViewById result is used without a null check.
        /// </summary>
        protected override int LayoutId
        {
            get
            {
                return Resource.Layout.view_dialog_tryagain;
            }
        }

        protected override void ApplyBindings(bool canClose)
        {
            // A second call would add duplicate bindings, so tap handlers and text updates would
            // be wired twice.
            if (bindingsApplied)
            {
                return;
            }

            bindingsApplied = true;

            // With Cancelable off, the dialog closes only through the bound Retry command, or
            // through Dismiss when that is bound.
            Cancelable = false;

            var buttonText = View.FindViewById<FenrevioTextView>(Resource.Id.try_again_text);
            // The button text is copied once rather than bound, so a later change to
            // ButtonText.Value does not reach the screen.
            buttonText.Text = ViewModel.ButtonText.Value;

            var closeImageButton = View.FindViewById<ImageButton>(Resource.Id.close_button);

            var error1Text = View.FindViewById<FenrevioTextView>(Resource.Id.error_text_1);
            var error2Text = View.FindViewById<FenrevioTextView>(Resource.Id.error_text_2);
            var error3Text = View.FindViewById<FenrevioTextView>(Resource.Id.error_text_3);
            var error4Text = View.FindViewById<FenrevioTextView>(Resource.Id.error_text_4);
            var error5Text = View.FindViewById<FenrevioTextView>(Resource.Id.error_text_5);

            // One converter instance serves all ten tip-row and link visibility bindings below.
            var converter = new VisibilityGoneValueConverter(false);

            var set = this.CreateBindingSet<TryAgainView, Core.ViewModels.Dialogs.TryAgain.TryAgainViewModel>();

            // When canClose is false the button gets no click binding. If CanClose is still true,
            // the button shows but does nothing when tapped.
            if (canClose)
            {
                set.Bind(closeImageButton).For(MvxBindingHelpers.ClickEvent(closeImageButton)).To(vm => vm.Dismiss);
            }
            // The close button's visibility uses MvxVisibilityValueConverter, not the shared
            // converter above.
            set.Bind(closeImageButton).For(v => v.Visibility).To(vm => vm.CanClose).WithConversion(new MvxVisibilityValueConverter());

            set.Bind(buttonText).For(MvxBindingHelpers.ClickEvent(buttonText)).To(x => x.Retry);

            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_header)).For(x => x.Text).To(vm => vm.ErrorText).OneWay();
            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_subheader)).For(x => x.Text).To(vm => vm.ErrorSubText).OneWay();

            // Tips 1 to 5 follow the same pattern. The row's visibility comes from HasErrorTipN
            // and the tip text from ErrorTipN. The link's visibility and text come from
            // HasErrorTipLinkN and ErrorTipLinkN, and a tap on the link runs the matching First to
            // Fifth LinkClicked command. A sixth tip would need new layout ids and new view-model
            // members.
            set.Bind(View.FindViewById<RelativeLayout>(Resource.Id.error_code_1)).For(x => x.Visibility).To(vm => vm.HasErrorTip1).WithConversion(converter);
            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_tip_1)).For(x => x.Text).To(vm => vm.ErrorTip1).OneWay();
            set.Bind(error1Text).For(x => x.Visibility).To(vm => vm.HasErrorTipLink1).WithConversion(converter);
            set.Bind(error1Text).For(x => x.Text).To(vm => vm.ErrorTipLink1).OneWay();
            set.Bind(error1Text).For(MvxBindingHelpers.ClickEvent(error1Text)).To(vm => vm.FirstLinkClicked).OneWay();

            set.Bind(View.FindViewById<RelativeLayout>(Resource.Id.error_code_2)).For(x => x.Visibility).To(vm => vm.HasErrorTip2).WithConversion(converter);
            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_tip_2)).For(x => x.Text).To(vm => vm.ErrorTip2).OneWay();
            set.Bind(error2Text).For(x => x.Visibility).To(vm => vm.HasErrorTipLink2).WithConversion(converter);
            set.Bind(error2Text).For(x => x.Text).To(vm => vm.ErrorTipLink2).OneWay();
            set.Bind(error2Text).For(MvxBindingHelpers.ClickEvent(error2Text)).To(vm => vm.SecondLinkClicked).OneWay();

            set.Bind(View.FindViewById<RelativeLayout>(Resource.Id.error_code_3)).For(x => x.Visibility).To(vm => vm.HasErrorTip3).WithConversion(converter);
            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_tip_3)).For(x => x.Text).To(vm => vm.ErrorTip3).OneWay();
            set.Bind(error3Text).For(x => x.Visibility).To(vm => vm.HasErrorTipLink3).WithConversion(converter);
            set.Bind(error3Text).For(x => x.Text).To(vm => vm.ErrorTipLink3).OneWay();
            set.Bind(error3Text).For(MvxBindingHelpers.ClickEvent(error3Text)).To(vm => vm.ThirdLinkClicked).OneWay();

            set.Bind(View.FindViewById<RelativeLayout>(Resource.Id.error_code_4)).For(x => x.Visibility).To(vm => vm.HasErrorTip4).WithConversion(converter);
            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_tip_4)).For(x => x.Text).To(vm => vm.ErrorTip4).OneWay();
            set.Bind(error4Text).For(x => x.Visibility).To(vm => vm.HasErrorTipLink4).WithConversion(converter);
            set.Bind(error4Text).For(x => x.Text).To(vm => vm.ErrorTipLink4).OneWay();
            set.Bind(error4Text).For(MvxBindingHelpers.ClickEvent(error4Text)).To(vm => vm.FourthLinkClicked).OneWay();

            set.Bind(View.FindViewById<RelativeLayout>(Resource.Id.error_code_5)).For(x => x.Visibility).To(vm => vm.HasErrorTip5).WithConversion(converter);
            set.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.error_tip_5)).For(x => x.Text).To(vm => vm.ErrorTip5).OneWay();
            set.Bind(error5Text).For(x => x.Visibility).To(vm => vm.HasErrorTipLink5).WithConversion(converter);
            set.Bind(error5Text).For(x => x.Text).To(vm => vm.ErrorTipLink5).OneWay();
            set.Bind(error5Text).For(MvxBindingHelpers.ClickEvent(error5Text)).To(vm => vm.FifthLinkClicked).OneWay();

            // None of the bindings declared above take effect until Apply runs.
            set.Apply();
        }

        /// <summary>
        /// Left empty, so this view adds no teardown of its own.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
