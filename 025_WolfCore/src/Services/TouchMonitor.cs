/*
 * Tracks how long it has been since the last screen touch by polling a last-touch source every
 * five seconds and keeping the newest timestamp seen. Monitoring starts once a console is active,
 * either straight away or on the first console change. ConsoleChanged then waits five seconds and
 * checks that the reported Eru version is at least 1.0.47; if not, the monitor disposes itself.
 * Otherwise it raises Touched, turns polling on and follows the active console's state changes. It
 * forwards each change, stops polling when a workout begins and restarts it at WarmdownWork.
 * Dispose sets a flag and drops every subscription.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.Interfaces;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Services;
using Shire.Core.Eru;

namespace Wolf.Core.Services
{
    public class TouchMonitor : ITouchMonitor, IDisposable
    {
        readonly TimeSpan DelayBeforeEruVersionCheck = TimeSpan.FromSeconds(5);
        readonly Version MinimumEruVersion = new Version("1.0.47");
        readonly ILastTouch lastTouch;
        readonly ICurrentConsoleService currentConsoleService;

        IIpcVersionInfo versionInfo;
        readonly IDisposable consoleChangedSub;
        IDisposable consoleStateChangedSub;
        IDisposable touchWatchSub;
        IDisposable workoutStartingSub;
        IDisposable workoutEndingSub;
        /// <summary>
        /// Written by Dispose and read by ConsoleChanged after its awaits, which may run on another
        /// thread.
        /// </summary>
        volatile bool disposed;

        /// <summary>
        /// Starts at construction time so SecondsSinceLastTouch is near zero before the first poll.
        /// </summary>
        DateTime LastObservedTouch { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// If LastObservedTouch is 30 seconds in the past, this returns 30.
        /// </summary>
        public double SecondsSinceLastTouch => (DateTime.UtcNow - LastObservedTouch).TotalSeconds;
        public EventHandler Touched { get; set; }
        public EventHandler<StateChangeEventArgs> ConsoleStateChanged { get; set; }
        /// <summary>
        /// Raised after every poll, whether it succeeded or not, so listeners can check
        /// SecondsSinceLastTouch on a five-second rhythm.
        /// </summary>
        public EventHandler TestTimeoutElapsed { get; set; }

        public TouchMonitor(ILastTouch lastTouch, IIpcVersionInfo versionInfo, ICurrentConsoleService currentConsoleService)
        {
            this.lastTouch = lastTouch;
            this.versionInfo = versionInfo;
            this.currentConsoleService = currentConsoleService;

            // With no console yet, only the first WhenConsoleChanged signal is taken, so
            // ConsoleChanged runs once.
            if (currentConsoleService.ActiveConsole is null) {
                consoleChangedSub = currentConsoleService?.WhenConsoleChanged
                    .Take(1)
                    .SubscribeAsyncWithErrorLogging(
                        x => ConsoleChanged());                          
            } else {
               // The constructor does not wait for this task, so any exception is caught and
               // logged here rather than lost.
               Task.Run(async () => {
                   try {
                       await ConsoleChanged().ConfigureAwait(false);
                   } catch (Exception e) {
                       fenreVio.Logger.Log.Error("Ipc", "Failed starting touch monitoring.", e);
                   }
               });
            }
        }

        /// <summary>
        /// State of touch monitor. Setting false turns it off. Setting true turns it on.
        /// </summary>
        public bool IsActive
        {
            // Any existing timer is disposed first, so setting true twice still leaves a single
            // five-second poll.
            set {
                touchWatchSub?.Dispose();
                touchWatchSub = value ? Observable.Interval(TimeSpan.FromSeconds(5))
                    .SubscribeAsyncWithErrorLogging(x => PollLastTouch()) : null;

                // Turning polling on resets the last observed touch to now, so time spent
                // inactive, such as during a workout, does not count as idle time.
                if (value)
                    UpdateLastObservedTouch();
            }
        }

        public void UpdateLastObservedTouch() => LastObservedTouch = DateTime.UtcNow;

        protected virtual async Task ConsoleChanged()
        {
            await Task.Delay(DelayBeforeEruVersionCheck).ConfigureAwait(false);
            // A failed or unparseable version check disposes the whole monitor, including the
            // pending console-change subscription.
            if (!await CheckEruVersion().ConfigureAwait(false))
            { 
                Dispose();
                return; // no need
            }

            // Dispose may have run during the delay or the version check; returning here keeps
            // polling from starting afterwards.
            if (disposed)
                return;

            Touched?.Invoke(this, EventArgs.Empty);

            IsActive = true;

            // In theory we could subscribe to Console.WhenConnectionStateChanged and start/stop the timer.
            // However it seems to seldom fire when you kill the network, so polling might end up being
            // our most reliable answer. As such we just rely on slow poll of the last touch and then
            // determine the state of the console after it settles down.

            consoleStateChangedSub = currentConsoleService?.ActiveConsole
                                     ?.WhenStateChanged.SubscribeWithErrorLogging(state => {
                                         ConsoleStateChanged?.Invoke(this, new StateChangeEventArgs(state));
                                     });

            // Polling stops only when Workout is entered from a state other than Pause, so
            // resuming from a pause leaves it as it was.
            workoutStartingSub = currentConsoleService?.ActiveConsole
                                 ?.WhenStateChanged
                                 .Where(x => x.Current == ConsoleState.Workout
                                 && x.Old != ConsoleState.Pause)
                                 .SubscribeWithErrorLogging(_ => IsActive = false);

            // Re-enabling here also resets LastObservedTouch through IsActive, so the workout's
            // length is not read as idle time.
            workoutEndingSub = currentConsoleService?.ActiveConsole
                                 ?.WhenStateChanged
                                 .Where(x => x.Current == ConsoleState.WarmdownWork)
                                 .SubscribeWithErrorLogging(_ => IsActive = true);
        }

        /// <summary>
        /// Returns false when the version string is missing, malformed or out of range. Version
        /// compares each part as a number, so "1.0.46" fails and "1.0.100" passes against 1.0.47.
        /// </summary>
        async Task<bool> CheckEruVersion()
        {
            bool versionIsValid = false;

            // Exceptions from GetVersions are not caught here and propagate out of ConsoleChanged.
            await versionInfo.GetVersions().ConfigureAwait(false);

            try {
                var version = Version.Parse(versionInfo.EruVersion);
                versionIsValid = version >= MinimumEruVersion;
            } catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException) {
                fenreVio.Logger.Log.Error("Ipc", "Unable to parse Eru Version: " + versionInfo.EruVersion);
            }

            return versionIsValid;
        }

        async Task PollLastTouch()
        {
            try {
                var lastTouchDate = await lastTouch.GetLastTouchAysnc().ConfigureAwait(false);

                // The timestamp only moves forward, so an older value from the source never undoes
                // a later UpdateLastObservedTouch.
                if (lastTouchDate > LastObservedTouch)
                    LastObservedTouch = lastTouchDate;
            } catch(Exception e) { 
                fenreVio.Logger.Log.Error("Ipc", "Failed getting last touch from Eru.", e);
            } finally {
                // This sits in finally so the event fires even when the fetch threw.
                TestTimeoutElapsed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            // The flag is set first so that a ConsoleChanged still awaiting returns at its
            // disposed check.
            disposed = true;
            touchWatchSub?.Dispose();
            consoleChangedSub?.Dispose();
            consoleStateChangedSub?.Dispose();
            workoutStartingSub?.Dispose();
            workoutEndingSub?.Dispose();
        }
    }
}
