/*
 * Exposes the same updater observables as the BLE service for a console found through a device
 * stream, but the update it runs waits five seconds, emits progress 1 to 100 every 750 ms, then
 * waits five more seconds; it does not talk to the console. AttemptUpdateAsync starts that run in
 * the background and completes when the updating flag next turns false.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using System.Runtime.CompilerServices;
using System.Reactive.Disposables;

namespace Shire.Core.Services.Update.Updater
{
    public class UsbUpdaterService : IUsbUpdaterService
    {
        readonly IDisposable whenIsUpdatingSub;
        readonly IDisposable whenConsoleChangesSub;

        /// <summary>
        /// Set in the constructor; OnConsoleChange has an empty body, so later consoles from the
        /// stream are not stored.
        /// </summary>
        FenreVioProConsole console;
        Shire.Core.Services.Update.Firmware.IFirmware firmware;

        public UsbUpdaterService(FenreVioProConsole curConsole, IObservable<FenreVioProConsole> whenDeviceChanged)
        {
            console = curConsole;
            whenConsoleChangesSub = whenDeviceChanged.Subscribe(OnConsoleChange);
            whenIsUpdatingSub = WhenIsUpdatingChanged.Subscribe(x => isUpdating = x);
            isUpdating = false; //so that we can trigger emissions
        }

        public int UpdateSize => firmware?.Firmware.Length ?? -1;
        public IObservable<bool> WhenIsUpdatingChanged => _whenIsUpdatingChanged;
        /// <summary>
        /// Replays the latest flag value to each new subscriber, which AttemptUpdateAsync relies on
        /// when it subscribes.
        /// </summary>
        readonly ReplaySubject<bool> _whenIsUpdatingChanged = new ReplaySubject<bool>(1);

        public IObservable<int> WhenProgressChanged => _whenProgressChanged;
        readonly Subject<int> _whenProgressChanged = new Subject<int>();

        public IObservable<UpdateState> WhenUpdateStateChanged => _whenUpdateStateChanged;
        readonly Subject<UpdateState> _whenUpdateStateChanged = new Subject<UpdateState>();

        private bool _isUpdating;
        private bool isUpdating
        {
            get { return _isUpdating; }
            set
            {
                if(value == _isUpdating)
                {
                    return;
                }
                _isUpdating = value;
                _whenIsUpdatingChanged.OnNext(_isUpdating);
            }
        }

        private void OnConsoleChange(FenreVioProConsole newConsole)
        {
        }

        public async Task AttemptUpdateAsync(UpdateArgs args)
        {
            if (!isUpdating)
            {
                firmware = args.Firmware;
            }

            var tcs = new TaskCompletionSource<bool>();
            // Skip(1) drops the first value seen, either the replayed current flag or the true set
            // below on a first call, so only a later false completes tcs; a call made while a run
            // is active waits for that run to end.
            _whenIsUpdatingChanged.Skip(1).Where(x => !x).Take(1).Subscribe(
		x => tcs.TrySetResult(true),
		e => tcs.TrySetException(e));

            if (!isUpdating)
            {
                try
                {
                    isUpdating = true;
                    // Not awaited, so exceptions inside StartUpate never reach this catch; its
                    // finally block still clears the flag, and that completes tcs.
                    Task.Run(StartUpate);
                }
                catch(Exception ex)
                {
                    Log($"Cancelation Requested error: {ex}");
                }
            }
            // Completes with true when the run ends, whether or not it threw.
            await tcs.Task;
        }

        async Task StartUpate()
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(5));
                // With both delays the run takes about 85 seconds: 5 + 100 × 0.75 + 5.
                for (var i = 0; i < 100; i++)
                {
                    _whenProgressChanged.OnNext(i + 1);
                    await Task.Delay(TimeSpan.FromMilliseconds(750));
                }
                await Task.Delay(TimeSpan.FromSeconds(5));

            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log($"The attempt to update has failed with message : {ex}");
                throw;
            }
            finally
            {
                // Clearing the flag emits false, which is what completes every waiting
                // AttemptUpdateAsync call.
                isUpdating = false;
            }
        }

        protected void Log(string msg, [CallerMemberName]string caller = null)
        {
            fenreVio.Logger.Log.Trace("Updating", $"{caller} -> {msg}");
        }

        public void Dispose()
        {
            whenIsUpdatingSub?.Dispose();
            whenConsoleChangesSub?.Dispose();
        }
    }
}
