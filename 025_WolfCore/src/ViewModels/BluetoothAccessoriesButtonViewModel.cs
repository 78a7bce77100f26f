/*
 * Backs a Bluetooth accessories button by mirroring the connected accessory count into an
 * observable field and deriving the badge, connected state and title from it. The constructor
 * seeds the count and subscribes to count changes, and Dispose ends that subscription. DependsOn
 * attributes tie the derived properties to the count so they refresh when it changes.
 */
using System;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Pelrenia.Core.Util;
using Wolf.Core.Ble.ConnectedBluetoothAccessories;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels
{
    public class BluetoothAccessoriesButtonViewModel : BaseViewModel
    {
        private readonly INC<int> BluetoothAccessoriesCount = new NC<int>();
        private readonly IDisposable connectedAccessoriesCountChangedSub;

        [DependsOn(nameof(BluetoothAccessoriesCount))]
        public string BadgeText => BluetoothAccessoriesCount.Value > 0 ? BluetoothAccessoriesCount.Value.ToString() : string.Empty;

        [DependsOn(nameof(BluetoothAccessoriesCount))]
        public bool IsBluetoothAccessoryConnected => BluetoothAccessoriesCount.Value > 0;

        [DependsOn(nameof(IsBluetoothAccessoryConnected))]
        public string TitleText
        {
            // Outside a club console the title is the audio device text whether or not anything is
            // connected; on a club console it switches between the activated headphones text and
            // the plain headphones text.
            get
            {
                if (IsBluetoothAccessoryConnected)
                {
                    if (!currentConsoleService.IsCurrentConsoleClub)
                    {
                        return AppStrings.audio_device_button_text.ToUpper();
                    }

                    return AppStrings.headphones_button_activated_text.ToUpper();
                }

                if (!currentConsoleService.IsCurrentConsoleClub)
                {
                    return AppStrings.audio_device_button_text.ToUpper();
                }

                return AppStrings.headphones_button_text.ToUpper();
            }
        }

        [DependsOn(nameof(BluetoothAccessoriesCount))]
        public bool ShowBadge => BluetoothAccessoriesCount.Value > 0 && !currentConsoleService.IsCurrentConsoleClub &&
                                 (deviceInfo?.IsBuiltIn ?? false);

        public BluetoothAccessoriesButtonViewModel(
            ILocalSettings localSettings,
            IConnectedBluetoothAccessories connectedBluetoothAccessories
        ) : base(localSettings)
        {
            try
            {
                // Seeds the current count before subscribing, so the badge is correct even if no
                // change event ever fires.
                BluetoothAccessoriesCount.Value = connectedBluetoothAccessories.DeviceCount;

                connectedAccessoriesCountChangedSub =
                    connectedBluetoothAccessories.WhenDeviceCountChanged.SubscribeWithErrorLogging(deviceCount =>
                    {
                        BluetoothAccessoriesCount.Value = deviceCount;
                    });
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Ends the count subscription after the base cleanup.
            connectedAccessoriesCountChangedSub.Dispose();
        }
    }
}
