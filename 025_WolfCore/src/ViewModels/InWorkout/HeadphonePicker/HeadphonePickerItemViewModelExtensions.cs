/*
 * Rebuilds the order from each item's current state and replaces the collection's contents only
 * when the resulting sequence differs.
 */
using System.Collections.Generic;
using System.Linq;
using Shire.Core.Ble.Headphone;
using fenreVio.Collections;

namespace Wolf.Core.ViewModels.InWorkout.HeadphonePicker
{
   /// <summary>
   /// Orders the picker: connected devices, then connecting devices, then disconnected ones by
   /// descending signal strength.
   /// </summary>
   public static class HeadphonePickerItemViewModelExtensions
   {
      public static void SortDevices(this ImprovedObservableCollection<HeadphonePickerItemViewModel> devices)
      {
         var connectedVitals = devices.Where(d => d.State.Value == HeadphoneDeviceState.Connected).ToArray();
         var connectingVitals = devices.Where(d => d.State.Value == HeadphoneDeviceState.Connecting).ToArray();
         // Items in a state other than these three are left out of the rebuilt list and so drop
         // out of the collection. Connected and connecting items keep their current order, and
         // OrderByDescending keeps equal Rssi values in their current order.
         var disconnected = devices.Where(d => d.State.Value == HeadphoneDeviceState.Disconnected).OrderByDescending(d => d.Device.Value.Rssi).ToArray();

         var newItems = new List<HeadphonePickerItemViewModel>();
         newItems.AddRange(connectedVitals);
         newItems.AddRange(connectingVitals);
         newItems.AddRange(disconnected);

         // Uses the items' default equality, so a list that is already in order causes no
         // replacement and no collection change events.
         if (!devices.SequenceEqual(newItems))
         {
            devices.ReplaceItems(newItems);
         }

         newItems.Clear();
      }
   }
}
