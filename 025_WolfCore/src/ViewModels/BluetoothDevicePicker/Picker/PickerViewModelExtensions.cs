/*
 * Helper operations the picker runs over lists of items. They find stale items to remove, check
 * whether an id is listed in either of two lists, and move matching items between collections.
 * They also order items by connection state and then signal strength, and enable or disable a
 * second group while anything is connecting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelrenia.Core.Ble.Connection;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model;
using fenreVio.Collections;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker
{
    public static class PickerViewModelExtensions
    {
        public static List<BasePickerItemViewModel> NeedRemoved(this IEnumerable<BasePickerItemViewModel> list, IEnumerable<Guid> scannedDevices, Type type)
        {
            // An item counts as stale only if it is disconnected or exiting, was absent from the
            // latest scan, and its runtime type equals the given type exactly. Subclasses of that
            // type do not match.
            return list.Where(x => x.IsDisconnected && !scannedDevices.Contains(x.Id) && x.GetType() == type).ToList();
        }

        public static bool DoesDeviceExist(this IEnumerable<BasePickerItemViewModel> list1, IEnumerable<BasePickerItemViewModel> list2, Guid id)
        {
            return list1.Any(x => x.Id == id) || list2.Any(x => x.Id == id);
        }

        public static void MoveTo(this ImprovedObservableCollection<BasePickerItemViewModel> source, ImprovedObservableCollection<BasePickerItemViewModel> dest, Func<BasePickerItemViewModel, bool> comparison)
        {
            // Matches are copied to a list first, because removing from source while enumerating
            // it would throw.
            var devices = source.Where(comparison).ToList();
            foreach(var device in devices)
            {
                source.Remove(device);
                dest.Add(device);
            }
        }

        public static void SortDevices(this ImprovedObservableCollection<BasePickerItemViewModel> devices)
        {
            // Sorts a copy, then replaces the collection's items in one call. For example, a
            // Connecting item at -80 sorts ahead of a Disconnected item at -40. Among two
            // Disconnected items, -40 comes before -70.
            var devs = devices.ToList();
            devs.Sort((a, b) =>
            {
                // Sort by state first.. Connected -> Connecting -> everything else
                if (a.State.Value == DeviceState.Connected)
                {
                    return b.State.Value == DeviceState.Connected ? 0 : -1;
                }

                if (b.State.Value == DeviceState.Connected)
                {
                    return 1;
                }

                if (a.State.Value == DeviceState.Connecting)
                {
                    return b.State.Value == DeviceState.Connecting ? 0 : -1;
                }

                if (b.State.Value == DeviceState.Connecting)
                {
                    return 1;
                }

                // Back that up with rssi, strongest first
                if (a.Rssi > b.Rssi)
                {
                    return -1;
                }

                if (a.Rssi < b.Rssi)
                {
                    return 1;
                }

                return 0;
            });
            devices.ReplaceItems(devs);
        }

        public static void EnableDisableOthers(this IEnumerable<BasePickerItemViewModel> devices, IEnumerable<BasePickerItemViewModel> others)
        {
            // Others stay enabled only while nothing in either group is connecting. A single
            // Connecting item anywhere disables every item in others, while all items in devices
            // are set enabled below.
            var enable = !devices.Any(x => x.State.Value == DeviceState.Connecting) && !others.Any(x => x.State.Value == DeviceState.Connecting);

            foreach (var other in others)
            {
                other.Enabled.Value = enable;
            }

            // Enable devices just in case any are disabled
            foreach(var device in devices)
            {
                device.Enabled.Value = true;
            }
        }
    }
}
