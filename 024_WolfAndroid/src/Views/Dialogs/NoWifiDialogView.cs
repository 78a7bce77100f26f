/*
 * Shows the no-Wi-Fi dialog, either centered or pinned to the bottom-end corner without dimming,
 * as the view model chooses. OnCreateView positions the window before the base inflates the
 * layout. OnViewCreated then binds the texts, both buttons, the connecting spinner and a message
 * to the view model. After layout, a posted call makes the window background transparent once. The
 * view keeps no view fields, and its CleanUp has an empty body.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Interfaces;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.InWorkout;

namespace Wolf.Android.Views.Dialogs
{
	public class NoWifiDialogView : BaseDialogFragment<NoWifiDialogViewModel>, IShowMessage, IMvxBindingContextOwner
	{
		/// <summary>
		/// Guards SetWindowBackground so the transparent drawable is applied at most once.
		/// </summary>
		private bool hasSetWindowBackground;

		protected override int LayoutId => Resource.Layout.no_wifi_dialog_view;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Dialog and ViewModel are both used before base.OnCreateView, so both must already
			// exist when this runs.
			var isCentered = ViewModel.ShowCentered;
			var dialogPosition = isCentered ? GravityFlags.Center : GravityFlags.Bottom | GravityFlags.End;
			Log.Trace("Wifi", $"dialogPosition: {dialogPosition}");
			var window = Dialog.Window;
			// Whether a touch outside the dialog closes it follows ViewModel.Dismissible.
			Dialog.SetCanceledOnTouchOutside(ViewModel.Dismissible);
			window.SetGravity(dialogPosition);

			// The corner position drops the dim so the screen behind stays fully visible. With
			// Bottom|End gravity, adding to Y and X moves the window up and in from that corner by
			// the bottom offset and right gutter dimensions.
			if (!isCentered)
			{
				window.ClearFlags(WindowManagerFlags.DimBehind);
				var windowAttributes = window.Attributes;
				windowAttributes.Y += (int)Resources.GetDimension(Resource.Dimension.main_feature_bottom_offset);
				windowAttributes.X += (int)Resources.GetDimension(Resource.Dimension.main_feature_right_gutter);
			}

			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// These two converters differ only in their constructor flag. Both are fed
			// IsConnecting below, one for the spinner and one for the progress task bar.
			var visibleInvert = new VisibilityInvisibleValueConverter(true);
			var visible = new VisibilityInvisibleValueConverter(false);
			var titleView = view.FindViewById<FenrevioTextView>(Resource.Id.title_textview);
			var descriptionView = view.FindViewById<FenrevioTextView>(Resource.Id.description_textview);
			var cancelBtn = view.FindViewById<FenrevioTextView>(Resource.Id.cancel_textview);
			var okBtn = view.FindViewById<FenrevioTextView>(Resource.Id.ok_textview);
			var progressTaskBar = view.FindViewById<ConstraintLayout>(Resource.Id.progress_task_bar);
			var spinnerView = view.FindViewById<View>(Resource.Id.connecting_progress_spinner);
			var spinnerText = view.FindViewById<FenrevioTextView>(Resource.Id.connecting_progress_spinner_text);
			// The connecting label is set once from the app strings instead of being bound.
			spinnerText.Text = Wolf.Core.Resources.AppStrings.no_wifi_connecting_ellipsis;

			var bindingSet = this.CreateBindingSet<NoWifiDialogView, NoWifiDialogViewModel>();
			bindingSet.Bind(titleView).For(x => x.Text).To(vm => vm.TitleDisplayString).OneWay();
			bindingSet.Bind(descriptionView).For(x => x.Text).To(vm => vm.DescriptionDisplayString).OneWay();
			bindingSet.Bind(cancelBtn).For(x => x.Text).To(vm => vm.CancelButtonText).OneWay();
			// A tap on cancel runs the WifiDashboardViewModel command, and the button's visibility
			// follows ShowCancelButton.
			bindingSet.Bind(cancelBtn).For(MvxBindingHelpers.ClickEvent(cancelBtn)).To(vm => vm.WifiDashboardViewModel);
			bindingSet.Bind(cancelBtn).For(x => x.Visibility).To(vm => vm.ShowCancelButton).WithConversion(visible);
			bindingSet.Bind(okBtn).For(x => x.Text).To(vm => vm.OkButtonDisplayString).OneWay();
			bindingSet.Bind(okBtn).For(MvxBindingHelpers.ClickEvent(okBtn)).To(vm => vm.OkTapped);
			bindingSet.Bind(spinnerView).For(x => x.Visibility).To(vm => vm.IsConnecting).WithConversion(visible);
			bindingSet.Bind(progressTaskBar).For(x => x.Visibility).To(vm => vm.IsConnecting).WithConversion(visibleInvert);
			// Binds a property of this view, named Message by string, to MessageToUser, so
			// view-model messages reach the view.
			bindingSet.Bind<NoWifiDialogView>(this).For("Message").To(vm => vm.MessageToUser);
			bindingSet.Apply();

			// Deferred with Post so the dialog window exists before its background is replaced.
			view.Post(() => SetWindowBackground(Dialog));
		}

		private void SetWindowBackground(Dialog dialog)
		{
			if (!hasSetWindowBackground)
			{
				// If the dialog or its window is still null, the flag stays false so a later call
				// can try again.
				if (dialog?.Window != null)
				{
					dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
					hasSetWindowBackground = true;
				}
			}
		}

		protected override void CleanUp()
		{
		}
	}
}
