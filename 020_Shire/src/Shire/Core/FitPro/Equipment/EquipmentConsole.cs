using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.Console;
using Pelrenia.FitPro1.DataObjects;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Fatality;

namespace Shire.Core.FitPro.Equipment
{
    /// <summary>
    /// The FitPro1 machine behind a FitProConsole: 022's FitPro1Console (start-up, unlock, polling, batched
    /// reads and writes) over the console's connection and adapter, with the values it reads kept in
    /// BitFieldValues for the console's change manager.
    /// </summary>
    public class EquipmentConsole : FitPro1Console, IEquipmentConsole
    {
        private static readonly BitField[] ControlFields = { BitField.Kph, BitField.Grade, BitField.Resistance, BitField.Gear };

        private readonly BitFieldValues bits = new BitFieldValues();
        private readonly Subject<CommandCommItemResult> whenCommItemFinishes = new Subject<CommandCommItemResult>();
        private readonly Subject<BitField> whenControlValueChangedOnConsole = new Subject<BitField>();
        // the control values the app wrote last: their read-back is the app's own change, not one made at the console
        private readonly System.Collections.Concurrent.ConcurrentDictionary<BitField, double> written = new System.Collections.Concurrent.ConcurrentDictionary<BitField, double>();
        private readonly Task initialized;
        private readonly IDisposable valuesSub;

        public IBitFieldValues BitFieldValues => bits;
        public bool Initialized => IsInitialized;
        public DateTime LastHeartBeat { get; private set; }
        public IQueueManager QueueManager => new Queue(this);
        public IObservable<CommandCommItemResult> WhenCommItemFinishes => whenCommItemFinishes;
        public IObservable<BitField> WhenControlValueChangedOnConsole => whenControlValueChangedOnConsole;

        public EquipmentConsole(FitProConsole console, FenreVioProEventHandler fitProEventHandler, IFatalityService fatalityService,
            ILogFileService logFileService, int pollIntervalMs)
            : base(console.Connection, (FitProCommunicationAdapter) console.Adapter,
                fatalityService as Pelrenia.Core.Services.Fatality.IFatalityService)
        {
            PollInterval = TimeSpan.FromMilliseconds(pollIntervalMs);
            initialized = WhenConsoleInitialized.FirstAsync().ToTask();
            valuesSub = WhenValueChanged.Subscribe(OnValueRead);
        }

        private void OnValueRead(Pelrenia.Core.AnyFitnessValueChange change)
        {
            LastHeartBeat = DateTime.Now;
            if (!Enum.TryParse<BitField>(change.Type.ToString(), out var field))
                return;
            try
            {
                bits.SetValue(field, change.Current);
            }
            catch (Exception e)
            {
                Log.Trace("FitPro", $"{field} not kept: {e.Message}");
                return;
            }
            // a control changed at the console (its keys): not the read-back of the app's own last write, nor a belt stopped or
            // started (its speed from or to 0: the board's pause or resume)
            if (ControlFields.Contains(field) && change.Old != null
                && !(written.TryGetValue(field, out var own) && change.Current is IConvertible c && Math.Abs(c.ToDouble(null) - own) < 0.01)
                && !(field == BitField.Kph && (Convert.ToDouble(change.Old) == 0 || Convert.ToDouble(change.Current) == 0)))
                whenControlValueChangedOnConsole.OnNext(field);
        }

        public Task Init() => IsInitialized ? Task.CompletedTask : initialized;

        /// <summary>
        /// Start-up already verified the security hash; the console unlocks only through it.
        /// </summary>
        public Task Unlock() => Task.CompletedTask;

        public new void Dispose()
        {
            valuesSub.Dispose();
            base.Dispose();
        }

        public Task Shutdown()
        {
            Dispose();
            return Task.CompletedTask;
        }

        private async Task<bool> Write(bool userInitiated, params (BitField field, object value)[] values)
        {
            var items = new List<BitFieldCommItem>();
            foreach (var (field, value) in values.Where(x => ControlFields.Contains(x.field) && x.value is IConvertible))
                written[field] = ((IConvertible) value).ToDouble(null);
            bool done;
            try
            {
                items.AddRange(values.Where(x => x.value != null && PrimaryDevice?.SupportedBitFields.Contains(x.field) != false)
                    .Select(x => Enqueue(x.field, x.value)));
                await Task.WhenAll(items.Select(x => x.Tcs.Task)).ConfigureAwait(false);
                done = true;
            }
            catch (Exception e)
            {
                Log.Trace("FitPro", e.Message);
                done = false;
            }
            whenCommItemFinishes.OnNext(new CommandCommItemResult
            {
                Successful = done, UserInitiated = userInitiated, BitsChanged = items.Select(x => x.BitField).ToList()
            });
            return done;
        }

        public void ReadBasicValues(params BitField[] fields)
        {
            foreach (var field in fields)
                Enqueue(field, null);
        }

        public void SetBasicValues(BasicEquipmentValues equipmentValues) => SetBasicValuesAsync(equipmentValues);

        public Task<bool> SetBasicValuesAsync(BasicEquipmentValues v) => Write(v.UserInitiated,
            (BitField.Kph, v.Kph), (BitField.Grade, v.Incline), (BitField.Resistance, v.Resistance), (BitField.Gear, v.Gear),
            (BitField.Pulse, v.StrapPulse == null ? null : (object) new Pulse(v.StrapPulse.Value, 0, 0, Pulse.Source.Chest)),
            (BitField.WorkoutMode, v.State), (BitField.GoalTime, v.GoalTime), (BitField.IdleModeLockout, v.IdleModeLockout),
            (BitField.RequireStartRequested, v.RequireStartRequested), (BitField.ActivationLock, v.ActivationLockState),
            (BitField.Volume, v.VolumePercentage));

        public void SetPreWorkoutInfo(bool isMetric, double weightKgs, int targetValue, WorkoutGoal targetType,
            int? warmUpTimeoutSeconds, int? coolDownTimeoutSeconds, int? pauseTimeoutSeconds) =>
            Write(false, (BitField.SystemUnits, isMetric ? 1 : 0), (BitField.Weight, weightKgs),
                (BitField.WarmupTimeout, warmUpTimeoutSeconds), (BitField.CoolDownTimeout, coolDownTimeoutSeconds),
                (BitField.PauseTimeout, pauseTimeoutSeconds));

        private void Start(ConsoleState state, double? kph, double? incline, double? resistance, int? gear) =>
            Write(false, (BitField.WorkoutMode, state), (BitField.Kph, kph), (BitField.Grade, incline),
                (BitField.Resistance, resistance), (BitField.Gear, gear));

        public void StartWarmUp(double? startKph, double? startIncline, double? startResistance, int? startGear) =>
            Start(ConsoleState.WarmUp, startKph, startIncline, startResistance, startGear);

        public void StartWorkout(double? startKph, double? startIncline, double? startResistance, int? startGear) =>
            Start(ConsoleState.Running, startKph, startIncline, startResistance, startGear);

        public void StartCoolDown(double? startKph, double? startIncline, double? startResistance, int? startGear) =>
            Start(ConsoleState.CoolDown, startKph, startIncline, startResistance, startGear);

        public Task<CmdStatus> CalibrateIncline() => SendCommand(new CalibrateCmd(DeviceType));

        public void ChangeActivationLock(ActivationLockState lockState) => Write(false, (BitField.ActivationLock, lockState));

        public void PauseWorkout() => Write(false, (BitField.WorkoutMode, ConsoleState.Paused));

        /// <summary>
        /// The board resumes the mode it paused (a warm-up goes on as one): it is told Resume, and its reads then give the mode.
        /// </summary>
        public void ResumeWorkout() => Write(false, (BitField.WorkoutMode, ConsoleState.Resume));

        public void StopWorkout() => Write(false, (BitField.WorkoutMode, ConsoleState.Results));

        /// <summary>
        /// The board back to idle, and set to ask the app at the next start key (RequireStartRequested) as WorkoutRunner's cool-down
        /// sets it: the press that started the workout cleared it, and a workout ended at the console or without a cool-down never set it again.
        /// </summary>
        public void CleanUpWorkout() => Write(false, (BitField.WorkoutMode, ConsoleState.Idle), (BitField.RequireStartRequested, true));

        public void SetKph(double kph, bool userInitiated) => Write(userInitiated, (BitField.Kph, kph));

        public void SetIncline(double incline, bool userInitiated) => Write(userInitiated, (BitField.Grade, incline));

        public void SetResistance(double resistance, bool userInitiated) => Write(userInitiated, (BitField.Resistance, resistance));

        public void SetGear(int gear, bool userInitiated) => Write(userInitiated, (BitField.Gear, gear));

        public void SetStrapPulse(int bpm) => SetBasicValues(new BasicEquipmentValues { StrapPulse = bpm });

        public void SetIdleModeLockout(bool locked) => Write(false, (BitField.IdleModeLockout, locked));

        public void SetRequireStartRequested(bool required) => Write(false, (BitField.RequireStartRequested, required));

        public void SetSleepTimerState(bool active) => Write(false, (BitField.SleepTimerState, active));

        public void SetVolume(int volumePercentage) => Write(false, (BitField.Volume, volumePercentage));

        /// <summary>
        /// The board restarts into its bootloader and answers this console no more: its polling ends (polls lost there
        /// are lost replies, fatal when a failed update leaves the board there); once the board is back the updater
        /// connects a new console (BrainBoardUpdater.ReconnectAfterUpdate).
        /// </summary>
        public Task ResetBrainboard()
        {
            StopPolling();
            return SendCommand(new ResetCmd());
        }

        public void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs) =>
            SendCommand(new SetTachOverrideCmd(DeviceType, overrideTach, rpms, kph, timeBetweenTachs));

        public void SetStrokesOverrideMode(int strokesPerMinute) =>
            SendCommand(new SetStrokesPerMinuteCmd(DeviceType, strokesPerMinute));

        /// <summary>
        /// The queue of a FitPro1Console seen as an IQueueManager: field items go to the next poll, those the
        /// machine does not support are dropped (as Write drops them).
        /// </summary>
        private sealed class Queue : IQueueManager
        {
            private readonly EquipmentConsole console;

            public Queue(EquipmentConsole console) => this.console = console;

            public DeviceInfo PrimaryDevice { get => console.PrimaryDevice; set { } }

            public void Enqueue(params ICommItem[] items) => Enqueue((IEnumerable<ICommItem>) items);

            public void Enqueue(IEnumerable<ICommItem> items)
            {
                foreach (var item in items.OfType<BitFieldCommItem>().Where(x => PrimaryDevice?.SupportedBitFields.Contains(x.BitField) != false))
                    console.Enqueue(item.BitField, item.RequestData);
            }

            public Task Shutdown() => console.Shutdown();

            public void Dispose() { }
        }
    }
}
