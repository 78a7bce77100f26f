/*
 * Shows a settings help dialog with a title, a cancel label and two detail texts, each detail text
 * turned into a tappable link that runs a view-model command. The base dialog class gets its
 * layout and popup width from the two overridden properties. All wiring happens in OnViewCreated,
 * after the base call, and ends by binding the cancel label to the view model's Cancel command.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Settings
{
	public class HelpDialogView : BaseSettingsDialogView<HelpDialogViewModel>
	{

		protected override int LayoutId
		{
			get { return Resource.Layout.view_settings_helpdialog; }
		}

		protected override int MeasuredWidthDimenRes
		{
			get { return Resource.Dimension.setting_popup_width; }
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			var vm = ViewModel;

			TextView title = view.FindViewById<FenrevioTextView>(Resource.Id.settingshelpdialog_title);
			title.Text = AppStrings.help_dialog_title;

			TextView cancel = view.FindViewById<FenrevioTextView>(Resource.Id.settingshelpdialog_cancel);
			cancel.Text = AppStrings.cancel;

			// These two views receive the clickable links; the title and cancel views above only
			// get plain text.
			FenrevioTextView zendeskControl = view.FindViewById<FenrevioTextView>(Resource.Id.settingshelpdialog_control);
			FenrevioTextView zendeskLoneWolf = view.FindViewById<FenrevioTextView>(Resource.Id.settingshelpdialog_lonewolf);

			string controlZendesk = AppStrings.help_dialog_control_details;
			string loneWolfZendesk = AppStrings.help_dialog_lone_wolf_details;
			// The link span is passed as offsets Length - 5 and Length - 1, so it is tied to the
			// tail of each localized string, e.g. a 30-character string gives 25 and 29; the
			// arithmetic assumes each string has at least five characters.
			FenrevioLinkText.SetLinkText(vm.OpenZendeskControl, zendeskControl, Colors.FenrevioBlue, controlZendesk, controlZendesk.Length - 5, controlZendesk.Length - 1, true);
			FenrevioLinkText.SetLinkText(vm.OpenZendeskLoneWolf, zendeskLoneWolf, Colors.FenrevioBlue, loneWolfZendesk, loneWolfZendesk.Length - 5, loneWolfZendesk.Length - 1, true);

			var bindingSet = this.CreateBindingSet<HelpDialogView, HelpDialogViewModel>();
			// A click on the cancel label runs the view model's Cancel command once the set is
			// applied.
			bindingSet.Bind(cancel).For(MvxBindingHelpers.ClickEvent(cancel)).To(x => x.Cancel);
			bindingSet.Apply();
		}

		/// <summary>
		/// Left empty because this view keeps no fields of its own to release.
		/// </summary>
		protected override void CleanUp()
		{
		}

	}
}
