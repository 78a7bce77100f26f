/*
 * Handles Bluetooth enable requests by asking the user, on the main thread and through a yes/no
 * confirmation dialog, before turning on the BLE radio with the base class.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using fenreVio.Logger;
using MvvmCross.Platform.Core;
using Shire.Android.Services;
using Shire.Core.Resources;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

namespace Wolf.Android.Services
{
	public class StandaloneBleRadioStatusService : BleRadioStatusService
	{
		private readonly IMvxMainThreadDispatcher dispatch;
		private readonly IDialogPresenter dialogPresenter;

		public StandaloneBleRadioStatusService
		(
			IMvxMainThreadDispatcher dispatch,
			IDialogPresenter dialogPresenter
		)
		{
			this.dispatch = dispatch;
			this.dialogPresenter = dialogPresenter;
		}

		public override void RequestEnableBluetooth(bool notifyIfCannotEnable, string currentScreen = null, System.Action onCancel = null)
		{
			// Returns early while the base class is already cycling the radio, and also when there
			// is no default adapter; an adapter that is already enabled gets no dialog.
			if (isCyclingRadio)
			{
				Log.Trace("Ble", $"Already attempting to cycle ble radio");
				return;
			}

			var adapter = BluetoothAdapter.DefaultAdapter;

			if (adapter == null)
			{
				Log.Error("Ble", $"Default Bluetooth Adapter was null");
				return;
			}

			if (!adapter.IsEnabled)
			{
				// Confirm callback for the dialog: enables the radio and completes at once with a
				// null result.
				Task<object> ConfirmEnable(CancellationToken token)
				{
					EnableBleRadio();
					return Task.FromResult<object>(null);
				}

				// The dialog is built and shown on the main thread; cancelling runs onCancel, and
				// a null dispatcher or presenter skips the dialog silently.
				dispatch?.RequestMainThreadAction
				(
					() =>
					{
						var initData = new ConfirmationInitializationData
						(
							AppStrings.ble_error,
							Wolf.Core.Resources.AppStrings.can_we_turn_on_ble,
							ConfirmEnable,
							cancelButtonText: Wolf.Core.Resources.AppStrings.no,
							confirmButtonText: Wolf.Core.Resources.AppStrings.yes,
							onCancel: onCancel
						);
						dialogPresenter?.ShowDialog<SimpleConfirmationDialogViewModel>(null, false, initData);
					}
				);
			}
		}
	}
}
