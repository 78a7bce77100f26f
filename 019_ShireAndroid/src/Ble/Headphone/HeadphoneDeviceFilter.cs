/*
 * Decides whether a Bluetooth device counts as headphones. It accepts an AudioVideo major class
 * when loudspeakers are allowed, a wearable headset or headphones device class, or, on API N and
 * below, a name matching the allowed list ignoring case. Any other device is rejected, with a
 * trace log when it still looks like an audio device.
 */
using System;
using System.Linq;
using Android.Bluetooth;
using Android.OS;
using fenreVio.Logger;
using Shire.Core.Ble.Headphone;

namespace Shire.Android.Ble.Headphone
{
	public class HeadphoneDeviceFilter : HeadphoneDeviceFilterBase
	{
		protected override bool IsAudioDevice(IHeadphone headphone)
		{
			var bluetoothClass = (headphone as Shire.Android.Ble.Headphone.Headphone)?.BluetoothDevice?.BluetoothClass;
			// Only this first check depends on the loudspeaker setting; the rest apply either way.
			if (IsAudioVideoLoudspeakerValid() && bluetoothClass != null && bluetoothClass.MajorDeviceClass == MajorDeviceClass.AudioVideo)
				return true;

			// Android API level 22 (Lollipop) and below does not implement the BluetoothClass.ServiceClassAudio.
			// Instead we need to check the explicit DeviceClass.
			switch (bluetoothClass?.DeviceClass)
			{
				case DeviceClass.AudioVideoWearableHeadset:
				case DeviceClass.AudioVideoHeadphones:
					return true;
			}

			var headphoneName = headphone?.Name;
			// The name fallback applies only up to API N and needs a non-empty name.
			if (Build.VERSION.SdkInt <= BuildVersionCodes.N
			    && !string.IsNullOrEmpty(headphoneName)
			    && HeadphoneConnectionHelperBase.AllowedHeadphoneNamesIgnoringCase.Any(allowedName =>
				    headphoneName.Contains(allowedName,
					    StringComparison.OrdinalIgnoreCase)))
				return true;

			// This branch only logs the rejection; the result stays false.
			if (bluetoothClass?.HasService(ServiceClass.Audio) == true ||
			    bluetoothClass?.MajorDeviceClass == MajorDeviceClass.AudioVideo)
			{
				Log.Trace(nameof(Headphone), $"HeadphoneDeviceFilter rejecting {headphone}" +
				                             $" HasAudioService={bluetoothClass?.HasService(ServiceClass.Audio)}" +
				                             $" MajorClass={bluetoothClass?.MajorDeviceClass}" +
				                             $" DeviceClass={bluetoothClass?.DeviceClass}");
			}

			return false;
		}
	}
}
