/*
 * Turns the current console's volume and fan-state changes into FanVolumeUpdate values, published
 * on WhenFanOrVolumeChange and, on a built-in console, also shown as a dialog. The constructor
 * subscribes to console changes and wires up the console already set, if any. Each new console
 * goes through Setup, which drops the previous volume and fan subscriptions before making new
 * ones. Updates pass one at a time through a single-count semaphore, and Dispose ends all three
 * subscriptions.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Acr.DeviceInfo;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Location;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.DataObjects;

namespace Wolf.Core.Services.FanVolume
{
    public class FanVolumeHandler : IFanVolumeHandler, IDisposable
    {
        private readonly ILocalSettings localSettings;
        private readonly IMvxMainThreadDispatcher dispatch;

        private const int MaxSemaphoreCount = 1;
        /// <summary>
        /// Starting and maximum count are both one, so updates from the volume and fan streams
        /// never publish at the same time.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(MaxSemaphoreCount, 1);
        private readonly Subject<FanVolumeUpdate> whenFanOrVolumeChange = new Subject<FanVolumeUpdate>();
        public IObservable<FanVolumeUpdate> WhenFanOrVolumeChange => whenFanOrVolumeChange;

        private IDisposable volumeChangeSub;
        private IDisposable fanChangeSub;
        private readonly IDisposable consoleSub;

        public FanVolumeHandler(ILocalSettings localSettings, IMvxMainThreadDispatcher dispatch)
        {
            this.localSettings = localSettings;
            this.dispatch = dispatch;
            
            consoleSub = localSettings.WhenConsoleChanged.Subscribe(ConsoleChanged);

            if (localSettings?.Console == null)
            {
                return;
            }
            Setup(localSettings?.Console);
        }

        public virtual void ConsoleChanged(Shire.Core.FitPro.Console.FenreVioProConsole console)
        {
            if (console == null)
            {
                return;
            }

            Setup(console);
        }

        private void Setup(Shire.Core.FitPro.Console.FenreVioProConsole console)
        {
            volumeChangeSub?.Dispose();
            // Volume changes are ignored during a video workout, and they pass when there is no
            // workout container. Skip(1) drops the first matching value each new subscription
            // receives, so only the changes after it are reported.
            volumeChangeSub = console?.WhenMetricChanged.Where(x => x.Metric == Shire.Core.FitPro.Console.MetricChange.MetricType.Volume && (!localSettings.WorkoutContainer?.Workout.IsVideoWorkout() ?? true)).Skip(1).Select(x => (int)x.Current).Subscribe(SendVolumeUpdate);

            fanChangeSub?.Dispose();
            // Unknown fan states are filtered out before Skip(1), so the value dropped is the
            // first known state.
            fanChangeSub = console?.WhenFanStateChanged.Where(x => x.Current != FanState.Unknown).Skip(1).Select(x => x.Current).Subscribe(SendFanUpdate);
        }

        private void SendVolumeUpdate(int volume)
        {
            SendUpdate(new FanVolumeUpdate(volume));
        }

        private void SendFanUpdate(FanState newState)
        {
            SendUpdate(new FanVolumeUpdate(newState));
        }

        private void SendUpdate(FanVolumeUpdate update)
        {
            semaphoreSlim.Wait();

            whenFanOrVolumeChange.OnNext(update);

            // The dialog is requested on the main thread only for a built-in console with a dialog
            // presenter registered; subscribers get the update either way.
            if (localSettings.IsBuiltIn && MvvmCross.Platform.Mvx.TryResolve(out Shire.Core.ShireMvx.IDialogPresenter presenter))
            {
                dispatch.RequestMainThreadAction(() =>
                {
                    presenter.ShowDialog<Wolf.Core.ViewModels.Dialog.FanVolumeDialogViewModel>(null, true, update);
                });
            }

            semaphoreSlim.Release();
        }

        public void Dispose()
        {
            volumeChangeSub?.Dispose();
            consoleSub?.Dispose();
            fanChangeSub?.Dispose();

            // A count below one means an update in progress holds the semaphore, so it is released
            // before disposing.
            if (semaphoreSlim?.CurrentCount < 1)
            {
                semaphoreSlim?.Release();
            }

            semaphoreSlim?.Dispose();
        }
    }

    public class FanVolumeUpdate
    {
        public bool IsFanUpdate { get; set; }

        public bool IsUnknownFanUpdate { get; set; }

        public int UpdateValue { get; set; }

        public FanVolumeUpdate()
        {
        }

        public FanVolumeUpdate(FanState fanState)
        {
            IsFanUpdate = true;
            // The fan state's enum value becomes UpdateValue, and IsFanUpdate tells it apart from
            // a volume level.
            UpdateValue = (int) fanState;
        }

        public FanVolumeUpdate(int volumeLvl)
        {
            IsFanUpdate = false;
            UpdateValue = volumeLvl;
        }
    }
}
