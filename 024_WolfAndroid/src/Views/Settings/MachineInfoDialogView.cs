/*
 * Shows a dialog with machine information: the MAC address, console software version and console
 * hardware version. The label texts and the title are set once from AppStrings, and only the three
 * value text views are bound to the view model.
 */
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Resources;using Wolf.Core.ViewModels.Settings;using MvvmCross.Binding;	
namespace Wolf.Android.Views.Settings
{
	public class MachineInfoDialogView : BaseSettingsDialogView<MachineInfoDialogViewModel>
	{
		protected override int LayoutId => Resource.Layout.machine_info_dialog_view;
		/// <summary>
		/// Sets the dialog's measured width from the same dimension used for settings template
		/// fragments.
		/// </summary>
		protected override int MeasuredWidthDimenRes => Resource.Dimension.settings_template_fragment_width;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// The labels are set directly rather than bound, because their text never changes
			// while the dialog is shown.
			var macIOTextView = view.FindViewById<FenrevioTextView>(Resource.Id.macIOTextView);
			macIOTextView.Text = AppStrings.stand_alone_settings_macio_text;
			var consoleSWTextView = view.FindViewById<FenrevioTextView>(Resource.Id.consoleSWTextView);
			consoleSWTextView.Text = AppStrings.stand_alone_settings_consoleSwVersion_text;
			var consoleHWTextView = view.FindViewById<FenrevioTextView>(Resource.Id.consoleHWTextView);
			consoleHWTextView.Text = AppStrings.stand_alone_settings_consoleHwVersion_text;
			var titleTextView = view.FindViewById<FenrevioTextView>(Resource.Id.titleTextView);
			titleTextView.Text = AppStrings.machine_information;
			var macIOValueTextView = view.FindViewById<FenrevioTextView>(Resource.Id.macIOValueTextView);
			var consoleSWValueTextView = view.FindViewById<FenrevioTextView>(Resource.Id.consoleSWValueTextView);
			var consoleHWValueTextView = view.FindViewById<FenrevioTextView>(Resource.Id.consoleHWValueTextView);

			// The bindings are created in OnViewCreated because the view must exist before its
			// text views can be found and bound.
			var set = this.CreateBindingSet<MachineInfoDialogView, MachineInfoDialogViewModel>();

			#region Bindings
			set.Bind(macIOValueTextView).For(x => x.Text).To(x => x.MacAddress);
			set.Bind(consoleSWValueTextView).For(x => x.Text).To(x => x.ConsoleSoftwareVersion);
			set.Bind(consoleHWValueTextView).For(x => x.Text).To(x => x.ConsoleHardwareVersion);
			#endregion
			set.Apply();
			
		}

		protected override void CleanUp()
		{
		}

		
	}
}
