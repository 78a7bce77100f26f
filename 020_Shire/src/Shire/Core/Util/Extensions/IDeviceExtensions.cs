using System.Linq;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using fenreVio.Collections;

namespace Shire.Core.Util.Extensions
{
    public static class IDeviceExtensions
    {
        /// <summary>
        /// Reorders in place: connected devices, then connecting devices, then real devices
        /// by strongest RSSI, then mocks by name ignoring case.
        /// </summary>
        public static void SortDevices(this ImprovedObservableCollection<IDevice> devices)
        {
            // Every connected or connecting device is kept, ahead of the others in the rebuilt
            // list.
            var connected = (from d in devices where d.State == DeviceState.Connected select d).ToArray();
            var connecting = (from d in devices where d.State == DeviceState.Connecting select d)
                                                                                                    .ToArray();

            var systems = (from d in devices where !d.IsMock && d.State != DeviceState.Connected && d.State != DeviceState.Connecting
                           orderby d.Rssi descending
                           select d).ToArray();


            var mocks = (from d in devices where d.IsMock && d.State != DeviceState.Connected && d.State != DeviceState.Connecting
                         orderby d.Name.ToLowerInvariant()
                         select d).ToArray();

            var sorted = new System.Collections.Generic.List<IDevice>();

            sorted.AddRange(connected);

            // if a device is connected, put it at the top
            sorted.AddRange(connecting);
            sorted.AddRange(systems);
            sorted.AddRange(mocks);

            // if the sequence didn't change, don't clear and add
            if (!devices.SequenceEqual(sorted))
            {
                // Skipped when the order already matches, so an unchanged list is never cleared
                // and refilled.
                devices.Clear();
                devices.AddRange(sorted);
            }

            sorted.Clear();
            sorted = null;
        }
    }
}
