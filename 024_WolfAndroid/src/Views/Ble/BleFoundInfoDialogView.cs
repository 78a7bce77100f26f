/*
 * A dialog that fills its title, heading and OK button from app strings and binds the OK button's
 * click to the view model's Dismiss.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Ble;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Ble
{
	public class BleFoundInfoDialogView : BaseDialogFragment<BleFoundInfoDialogViewModel>
	{
		protected override int LayoutId
		{
			get
			{
				return 2131623984;
			}
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var titleView = View.FindViewById<FenrevioTextView>(2131429499);
			// On tablets the format argument is a line break, which splits the title over two
			// lines; elsewhere a space keeps it on one.
			titleView.Text = string.Format(AppStrings.ble_dialog_found_info_title, IsTablet ? "\n" : " ");
			// The heading and button texts are upper-cased in code.
			View.FindViewById<FenrevioTextView>(2131428603).Text = AppStrings.ble_dialog_found_info_most_common.ToUpper();
			var okButton = View.FindViewById<FenrevioTextView>(2131428658);
			okButton.Text = AppStrings.ble_dialog_found_info_ok_button_text.ToUpper();

			var set = this.CreateBindingSet<BleFoundInfoDialogView, BleFoundInfoDialogViewModel>();
			set.Bind(okButton).For(MvxBindingHelpers.ClickEvent(okButton)).To(x => x.Dismiss);
			set.Apply();
		}

		protected override void CleanUp()
		{
		}
	}
}
