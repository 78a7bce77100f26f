/*
 * Wraps one headphone device for the picker list and exposes its name, the device and a bindable
 * connection state. The state is read from the shared connection helper at construction. It is
 * read again whenever the helper reports a change for this device's id and whenever the Device
 * value is replaced. Dispose ends the helper subscription and detaches from the device.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Shire.Core.Ble.Headphone;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;
using Pelrenia.Core.Util;
using fenreVio.Collections;

namespace Wolf.Core.ViewModels.InWorkout.HeadphonePicker
{
	public class HeadphonePickerItemViewModel : BaseViewModel
	{

      private readonly HeadphoneConnectionHelperBase connectionHelper;
      private IDisposable stateChangedSub;

      public string Name { get; }

      private HeadphoneDeviceState DeviceState => connectionHelper.GetState(Device.Value);

      public readonly INC<IHeadphone> Device = new NC<IHeadphone>();
      public readonly INC<HeadphoneDeviceState> State = new NC<HeadphoneDeviceState>();


         public HeadphonePickerItemViewModel(ILocalSettings localSettings, HeadphoneConnectionHelperBase connectionHelper, IHeadphone device)
         : base(localSettings)
		{
            this.connectionHelper = connectionHelper;

            Device.Value = device;
            // Name is taken once from the constructor's device and does not follow later Device
            // changes.
            Name = device.Name;
            UpdateState();

            // The filter reads Device.Value on each event, so it follows a replaced device rather
            // than the one given to the constructor.
            stateChangedSub = connectionHelper.OnStateChanged
                .Where(id => id == Device.Value?.Id)
                .SubscribeWithErrorLogging(_ => UpdateState());

            // Removing the handler first keeps it from being attached twice.
            Device.Changed -= OnDeviceChanged;
            Device.Changed += OnDeviceChanged;
      }

      private void UpdateState() => State.Value = DeviceState;

      private void OnDeviceChanged(object sender, EventArgs e) => UpdateState();

      public override void Dispose()
      {
            base.Dispose();
            stateChangedSub?.Dispose();
            stateChangedSub = null;
            // The handler is detached before Device is nulled, so clearing the device triggers no
            // state lookup.
            Device.Changed -= OnDeviceChanged;
            Device.Value = null;
      }
	}
}
