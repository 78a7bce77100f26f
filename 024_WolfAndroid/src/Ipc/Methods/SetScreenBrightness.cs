/*
 * Sends a brightness change to a remote service over IPC, first with a message that holds both the
 * brightness and a save flag, and otherwise with just the bare percentage. One five-second timer
 * bounds all the waiting. Every failure is logged by the public entry point instead of being
 * thrown.
 */
using System;
using System.Threading.Tasks;
using Shire.Android.Ipc;
using Wolf.Android.Ipc.Interfaces;
using fenreVio.Logger;
using Newtonsoft.Json;

namespace Wolf.Android.Ipc.Methods
{

    public class SetScreenBrightness : BaseWolfIpcClient, ISetScreenBrightness
    {
        private readonly IGetCurrentScreenBrightness _getCurrentScreenBrightness;

        private class SetBrightnessOject
        {
            public float Brightness { get; set; }
            public bool ShouldSaveBrightness { get; set; }
        }
        
        public SetScreenBrightness(IGetCurrentScreenBrightness getCurrentScreenBrightness)
        {
            _getCurrentScreenBrightness = getCurrentScreenBrightness;
        }

        private async Task SetTheBrightness(float percentage, bool saveValue)
        {
            // Connects lazily. A failed connection throws IpcException, which
            // SetScreenBrightnessAsync catches and logs.
            if( !IsConnected && !await Connect().ConfigureAwait(false) )
            {
                throw new IpcException("Could not connect to service");
            }

            var brightnessObj = new SetBrightnessOject
            {
                Brightness = percentage,
                ShouldSaveBrightness = saveValue
            };

            // This single timer is shared by the probe, the new-style send and the old-style send,
            // so together they wait about five seconds at most.
            var timeoutTask = Task.Delay(5000);

            try
            {
                var getBrightnessTask = _getCurrentScreenBrightness.GetCurrentScreenBrightnessAsync();

                // The brightness query's result is never read. Only whether it finishes before the
                // timer decides between the new style and the old.
                await Task.WhenAny(getBrightnessTask, timeoutTask);

                if (!timeoutTask.IsCompleted)
                {
                    var ipcObj = new IpcObject("SetScreenBrightness", brightnessObj);

                    var newMethodTask = ExecuteRemoteMethodInternal(ipcObj);

                    await Task.WhenAny(newMethodTask, timeoutTask);

                    if (timeoutTask.IsCompleted)
                    {
                        Log.Debug( "Settings", "Eru not responding. Timed out while attempting setting screen brightness with the new style.");
                    }

                    // Returns without falling back, even if the new-style send timed out.
                    return;
                }
            }
            catch (Exception)
            {
                Log.Trace("Settings", "Exception while attempting setting screen brightness with the new style. Falling back to old style.");
            }

            // The old style sends the bare float. When this is reached after the probe timed out,
            // the timer has already finished, so the wait below returns at once and the timeout
            // message is logged.
            var ipcOldObject = new IpcObject("SetScreenBrightness", percentage);
            var oldMethodTask = ExecuteRemoteMethodInternal(ipcOldObject);

            await Task.WhenAny(oldMethodTask, timeoutTask);

            if (timeoutTask.IsCompleted)
            {
                Log.Debug("Settings", "Eru not responding. Timed out while attempting setting screen brightness with the old style.");
            }
        }


        /// <summary>
        /// Public entry that logs any exception instead of passing it on, so callers never see a
        /// failure.
        /// </summary>
        public async Task SetScreenBrightnessAsync(float percentage, bool saveValue = false)
        {
            try
            {
                await SetTheBrightness(percentage, saveValue);
            }
            catch (Exception ex)
            {
                Log.Error("DeviceAdmin", "Failed to set screen brightness", ex);
            }
        }
    }
}
