/*
 * Sets up the safety-key dialog. After the base view is built it fills in the title and subtitle
 * text, then binds the inherited labels and dismiss button to the view model. The countdown text
 * is formatted with the safety-key countdown string, and the dismiss button's clicks go to the
 * Dismiss command.
 */
using Android.OS;
using Android.Views;

using Wolf.Core.Resources;
using Wolf.Core.ViewModels.SafetyKey;

using MvvmCross.Binding.BindingContext;

using Shire.Core;
using Shire.Android.Controls;
using Shire.Android.Converters;

namespace Wolf.Android.Views.Dialogs.SafetyKey
{
	public class SafetyKeyDialogView :
		BaseConsoleErrorDialogView<SafetyKeyDialogViewModel>
	{
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			titleLabel.Text = AppStrings.safety_key_title;
			subtitleLabel.Text = AppStrings.safety_key_subtitle;
		}
		protected override void BindViewModel()
		{
			var secondsConverter = new SecondsRemainingConverter(AppStrings.safety_key_countdown);

			var bindingSet = this.CreateBindingSet<SafetyKeyDialogView, SafetyKeyDialogViewModel>();
			bindingSet.Bind(countdownLabel).For(x => x.Text).To(vm => vm.SecondsRemaining).WithConversion(secondsConverter);

			bindingSet.Bind(countdownLabel).For(x => x.Visibility).To(vm => vm.CountdownVisible).WithConversion("Visibility");

			// Both index bindings are OneWay, so view-model changes update the view's inherited
			// properties but never flow back.
			bindingSet.Bind(this).For(x => x.CurrentImageIndex).To(vm => vm.CurrentImageIndex).OneWay();
			bindingSet.Bind(this).For(x => x.CurrentPositionIndex).To(vm => vm.CurrentPositionIndex).OneWay();

			bindingSet.Bind(dismissButton).For(MvxBindingHelpers.ClickEvent(dismissButton)).To(vm => vm.Dismiss);
			bindingSet.Bind(dismissButton).For(x => x.Visibility).To(vm => vm.DismissVisible).WithConversion(new VisibilityGoneValueConverter(false));

			bindingSet.Apply();
		}
	}
}
