using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Bits.Converters;
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.FitPro1.Equipment.Communication;

namespace Pelrenia.FitPro1.Console
{
    /// <summary>
    /// A FitPro1 console. Once the connection is up it runs the start-up (device info, supported
    /// devices and commands, system and version info, serial number, security unlock, the limits
    /// read), then polls the machine's live values; writes and reads are batched into
    /// ReadWriteData commands that fit the 64-byte message.
    /// </summary>
    public class FitPro1Console : FenreVioPro1Console
    {
        private const string Tag = "FitPro";

        /// <summary>
        /// Fields read once at start-up: units, limits and timeouts.
        /// </summary>
        internal static readonly List<BitField> StartupFields = new List<BitField>
        {
            BitField.SystemUnits, BitField.MaxKph, BitField.MinKph, BitField.MaxGrade, BitField.MinGrade,
            BitField.MaxWeight, BitField.IdleTimeout, BitField.PauseTimeout, BitField.CoolDownTimeout,
            BitField.WarmupTimeout, BitField.MaxResistanceLevel, BitField.Gear, BitField.WorkoutMode,
            BitField.ActivationLock, BitField.IsClubUnit
        };

        /// <summary>
        /// Fields polled while connected.
        /// </summary>
        internal static readonly List<BitField> PeriodicFields = new List<BitField>
        {
            BitField.WorkoutMode, BitField.Grade, BitField.CurrentTime, BitField.CurrentDistance,
            BitField.CurrentCalories, BitField.Resistance, BitField.Gear, BitField.Rpm, BitField.LapTime,
            BitField.AverageGrade, BitField.Watts, BitField.AverageWatts, BitField.VerticalMeterNet,
            BitField.VerticalMeterGain, BitField.Pulse, BitField.WarmupTimeout, BitField.CoolDownTimeout,
            BitField.Kph, BitField.ActualKph, BitField.ActualIncline, BitField.StartRequested, BitField.FanState,
            BitField.Volume, BitField.PausedTime, BitField.RunningTime, BitField.Strokes, BitField.StrokesPerMin,
            BitField.FiveHundredSplit, BitField.AvgFiveHundredSplit, BitField.GoalTime, BitField.KeyObject,
            BitField.IsReadyToDisconnect
        };

        private readonly IDeviceConnection connection;
        private readonly FitProCommunicationAdapter adapter;
        private readonly ConsoleBasicInfo basicInfo = new ConsoleBasicInfo();
        private readonly Subject<IConsoleInfo> whenConsoleInitialized = new Subject<IConsoleInfo>();
        private readonly Subject<CmdStatus> whenCalibrationStatusChanged = new Subject<CmdStatus>();
        private readonly List<IBitFieldCommItem> pending = new List<IBitFieldCommItem>();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private IDisposable initializedSub;
        private IDisposable commsFailedSub;
        private bool lost;
        private volatile bool disposed;
        private DeviceInfo primaryDevice;

        public TimeSpan PollInterval { get; set; } = TimeSpan.FromMilliseconds(250);

        public Device DeviceType => primaryDevice?.Device ?? Device.Main;
        public IConsoleInfo ConsoleInfo { get; private set; }
        public IConsoleBasicInfo LatestBasicInfo => basicInfo;
        public bool IsInitialized { get; private set; }
        public IObservable<IConsoleInfo> WhenConsoleInitialized => whenConsoleInitialized;
        public IObservable<AnyFitnessValueChange> WhenValueChanged => basicInfo.WhenValueChanged;
        public IObservable<CmdStatus> WhenCalibrationStatusChanged => whenCalibrationStatusChanged;
        public IList<FitnessValue> ReadableTypes { get; private set; } = new List<FitnessValue>();
        public IList<FitnessValue> WritableTypes { get; private set; } = new List<FitnessValue>();
        public SecurityInfo SecurityInfo { get; private set; }
        public DeviceInfo PrimaryDevice => primaryDevice;
        public SystemDeviceInfo SystemDeviceInfo { get; private set; }
        public VersionInfo VersionInfo { get; private set; }
        public string BrainboardSerialNumber { get; private set; }

        public FitPro1Console(IDeviceConnection connection, FitProCommunicationAdapter adapter, IFatalityService fatalityService)
        {
            this.connection = connection;
            this.adapter = adapter;
            adapter.Connection = adapter.Connection ?? connection;
            adapter.FatalityService = adapter.FatalityService ?? fatalityService;

            // The resistance and gear converters read this console's values.
            ConverterMap.UpdateConsole(this);
            BitFieldExtensions.Clear();

            commsFailedSub = adapter.WhenCommsFailed.Where(x => x).Subscribe(_ => { lost = true; stop.Cancel(); });

            if (connection.Initialized)
                Task.Run(ConnectionInitialized);
            else
                initializedSub = connection.WhenInitialized.Where(x => x).Take(1)
                    .Subscribe(_ => Task.Run(ConnectionInitialized));
        }

        private async Task ConnectionInitialized()
        {
            try
            {
                await StartUp().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Console start-up failed", e);
                return;
            }

            await PollLoop().ConfigureAwait(false);
        }

        private async Task StartUp()
        {
            var mainInfo = await SendCommand(new DeviceInfoCmd(Device.Main)).ConfigureAwait(false);
            mainInfo.SubDevices = await SendCommand(new SupportedDevicesCmd(Device.Main)).ConfigureAwait(false);
            mainInfo.SupportedCommands = await SendCommand(new SupportedCommandsCmd(Device.Main)).ConfigureAwait(false);

            // The machine is the first device the board names besides itself.
            var machine = mainInfo.SubDevices.FirstOrDefault(x => x != Device.Main && x != Device.None);
            primaryDevice = machine == Device.None
                ? mainInfo
                : await SendCommand(new DeviceInfoCmd(machine)).ConfigureAwait(false);

            var systemInfo = await SendCommand(new SystemInfoCmd(Device.Main)).ConfigureAwait(false);
            var versionInfo = await SendCommand(new VersionInfoCmd(Device.Main)).ConfigureAwait(false);
            var serialNumber = await SendCommand(new SerialNumberCmd(Device.Main)).ConfigureAwait(false);

            var hash = EquipmentUtil.CalculateSecurityHash(mainInfo.SerialNumber, systemInfo.PartNumber, systemInfo.Model);
            SecurityInfo = await SendCommand(new VerifySecurityCmd(Device.Main, hash, versionInfo.MasterLibraryVersion)).ConfigureAwait(false);
            if (!SecurityInfo.IsUnlocked)
                Log.Error(Tag, "The console did not unlock");

            ConverterMap.UpdateConsole(this);
            BitFieldExtensions.Clear();

            var supported = primaryDevice.SupportedBitFields;
            ReadableTypes = supported.Select(x => x.ToFitnessValue()).Where(x => x.HasValue).Select(x => x.Value).ToList();
            WritableTypes = supported.Where(x => !x.IsReadOnly()).Select(x => x.ToFitnessValue())
                .Where(x => x.HasValue).Select(x => x.Value).ToList();

            await RunBatches(StartupFields.Where(supported.Contains).Select(x => (IBitFieldCommItem) new BitFieldCommItem(x)).ToList())
                .ConfigureAwait(false);

            SystemDeviceInfo = systemInfo;
            VersionInfo = versionInfo;
            ConsoleInfo = new ConsoleInfo(this, primaryDevice, systemInfo, versionInfo, serialNumber);
            BrainboardSerialNumber = ConsoleInfo.BrainboardSerialNumber;
            IsInitialized = true;
            Log.Trace(Tag, "Console Initialized");
            whenConsoleInitialized.OnNext(ConsoleInfo);
        }

        private async Task PollLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                List<IBitFieldCommItem> items;
                lock (pending)
                {
                    items = pending.ToList();
                    pending.Clear();
                }

                var reads = PeriodicFields.Where(x => primaryDevice.SupportedBitFields.Contains(x) && items.All(i => i.BitField != x || i.IsWrite));
                items.AddRange(reads.Select(x => new BitFieldCommItem(x)));

                await RunBatches(items).ConfigureAwait(false);

                try
                {
                    await Task.Delay(PollInterval, stop.Token).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Sends the items as few ReadWriteData commands as fit; each item's task completes when
        /// its command was answered, or fails with the command.
        /// </summary>
        private async Task RunBatches(List<IBitFieldCommItem> items)
        {
            foreach (var (reads, writes) in Batch(items))
            {
                var cmd = new ReadWriteDataCmd(DeviceType, basicInfo, reads, writes);
                bool done;
                try
                {
                    // a console let go (disposed, its board not lost) sends nothing more: its link's device may be the
                    // next console's by then, and a failed write drops it
                    done = (!disposed || lost) && await SendCommand(cmd).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Log.Trace(Tag, "ReadWriteData failed: " + e.Message);
                    done = false;
                }

                foreach (var item in reads.Concat(writes))
                {
                    if (done)
                        item.Tcs.TrySetResult(null);
                    else if (item.Tcs.TrySetException(new InvalidOperationException($"{item.BitField} was not exchanged")))
                        // observed here: a poll's own reads and the app's unawaited ones have no other reader (the
                        // finalizer's UnobservedTaskException is a crash report)
                        _ = item.Tcs.Task.Exception;
                }
            }
        }

        /// <summary>
        /// Splits the items into commands whose request and reply each fit the 64-byte message:
        /// the request holds the write masks and values and the read masks, the reply the read values.
        /// </summary>
        private static List<(List<IBitFieldCommItem> reads, List<IBitFieldCommItem> writes)> Batch(List<IBitFieldCommItem> items)
        {
            var result = new List<(List<IBitFieldCommItem>, List<IBitFieldCommItem>)>();
            var queue = items.OrderBy(x => (int) x.BitField).ToList();

            while (queue.Count > 0)
            {
                var reads = new List<IBitFieldCommItem>();
                var writes = new List<IBitFieldCommItem>();
                foreach (var item in queue)
                {
                    var size = item.BitField.GetConverter().Size;
                    if (size + CommandBase<bool>.CmdResponseOverheadSize + 1 > EquipmentUtil.MaxMsgLength)
                    {
                        throw InvalidPacketSizeException.Create(0, EquipmentUtil.MaxMsgLength, size, size,
                            items.Cast<ICommItem>().ToList(), queue, item);
                    }

                    // one item per field and direction in a command (its mask has one bit for the field): a
                    // later write of the same field goes into the next command, so the board ends with the last
                    if ((item.IsWrite ? writes : reads).Any(x => x.BitField == item.BitField))
                        continue;
                    var tryReads = item.IsWrite ? reads : reads.Concat(new[] { item }).ToList();
                    var tryWrites = item.IsWrite ? writes.Concat(new[] { item }).ToList() : writes;
                    if (RequestSize(tryReads, tryWrites) <= EquipmentUtil.MaxMsgLength &&
                        ResponseSize(tryReads) <= EquipmentUtil.MaxMsgLength)
                    {
                        reads = tryReads;
                        writes = tryWrites;
                    }
                }

                if (reads.Count + writes.Count == 0)
                {
                    throw EmptyCommsException.Create(items.Cast<ICommItem>().ToList(), queue, false, queue, null, reads, writes);
                }

                queue.RemoveAll(x => reads.Contains(x) || writes.Contains(x));
                result.Add((reads, writes));
            }

            return result;
        }

        private static int Sections(List<IBitFieldCommItem> comms) =>
            comms.Count == 0 ? 0 : comms.Max(x => (int) x.BitField) / 8 + 1;

        private static int RequestSize(List<IBitFieldCommItem> reads, List<IBitFieldCommItem> writes) =>
            CommandBase<bool>.CmdResponseOverheadSize - 1 + 1 + Sections(writes) +
            writes.Sum(x => x.BitField.GetConverter().Size) + 1 + Sections(reads) + 1;

        private static int ResponseSize(List<IBitFieldCommItem> reads) =>
            CommandBase<bool>.CmdResponseOverheadSize + 1 + reads.Sum(x => x.BitField.GetConverter().Size);

        /// <summary>
        /// Sends one command and returns its parsed reply; throws when the reply is lost or
        /// invalid. A command that expects no reply is sent, and none is awaited.
        /// </summary>
        internal async Task<T> SendCommand<T>(CommandBase<T> cmd)
        {
            var requestBytes = cmd.GetRequestBytes();
            var comm = new FitProCommunication(requestBytes)
            {
                ReadDelay = TimeSpan.FromMilliseconds(cmd.ReadDelayMs),
                Timeout = TimeSpan.FromMilliseconds(cmd.ResponseTimeoutMs)
            };
            if (!cmd.ExpectResponse)
            {
                await adapter.Send(comm).ConfigureAwait(false);
                return default;
            }

            var response = await adapter.Fetch(comm).ConfigureAwait(false);
            var bytes = response.FormattedBytes;
            if (!EquipmentUtil.IsValidCommandResponse(bytes, cmd.Id, cmd.ExpectResponse))
                throw new InvalidOperationException($"Invalid reply to {cmd.Id}: {BitConverter.ToString(bytes ?? new byte[0])}");

            return cmd.SetResponseBytes(bytes);
        }

        private BitFieldCommItem Enqueue(FitnessValue type, object value)
        {
            if (!Enum.TryParse<BitField>(type.ToString(), out var field))
                throw new ArgumentException($"{type} is no FitPro1 field");
            return Enqueue(field, value);
        }

        /// <summary>
        /// Queues a read (null value) or a write of the field for the next poll.
        /// </summary>
        protected BitFieldCommItem Enqueue(BitField field, object value)
        {
            BitFieldCommItem item;
            if (value == null)
            {
                item = new BitFieldCommItem(field);
            }
            else
            {
                var dataType = field.GetConverter().DataType;
                if (value is ConsoleState state && dataType == typeof(WorkoutMode))
                    value = state.ToWorkoutMode();
                else if (value.IsNumber() && dataType != value.GetType())
                    value = System.Convert.ChangeType(value, dataType);
                item = new BitFieldCommItem(field, value);
            }

            // once the board is lost (its poll stopped) the item goes out alone: it fails as its link does (a TCP link's
            // failed write drops its device), where queued it would wait for good
            if (lost)
                _ = RunBatches(new List<IBitFieldCommItem> { item });
            else
                lock (pending)
                    pending.Add(item);
            return item;
        }

        public async Task<object> GetValueAsync(FitnessValue type)
        {
            var item = Enqueue(type, null);
            await item.Tcs.Task.ConfigureAwait(false);
            return basicInfo.GetValue(type);
        }

        public object GetMostRecentValue(FitnessValue type) => basicInfo.GetValue(type);

        public async Task<bool> SetValueAsync(FitnessValue type, object value)
        {
            if (!WritableTypes.Contains(type))
                return false;

            var item = Enqueue(type, value);
            try
            {
                await item.Tcs.Task.ConfigureAwait(false);
                return true;
            }
            catch (Exception e)
            {
                Log.Trace(Tag, e.Message);
                return false;
            }
        }

        public void SetValue(FitnessValue type, object value) => SetValueAsync(type, value);

        /// <summary>
        /// Asks the machine to calibrate its incline and reports the status it answers.
        /// </summary>
        public void StartCalibrateIncline()
        {
            Task.Run(async () =>
            {
                try
                {
                    whenCalibrationStatusChanged.OnNext(await SendCommand(new CalibrateCmd(DeviceType)).ConfigureAwait(false));
                }
                catch (Exception e)
                {
                    Log.Error(Tag, "Incline calibration failed", e);
                    whenCalibrationStatusChanged.OnNext(CmdStatus.Failed);
                }
            });
        }

        /// <summary>
        /// Raw bytes through the adapter; the reply only when one is expected.
        /// </summary>
        public async Task<byte[]> SendBytes(byte[] bytes, bool expectResponse, CommunicationDelayAndTimeout? delayAndTimeout)
        {
            var comm = new FitProCommunication(bytes)
            {
                AdditionalDelay = delayAndTimeout?.Timeout ?? TimeSpan.Zero,
                ReadDelay = delayAndTimeout?.ReadDelay ?? TimeSpan.Zero
            };
            var response = await adapter.Fetch(comm).ConfigureAwait(false);
            return expectResponse ? response.FormattedBytes : null;
        }

        /// <summary>
        /// Ends the polling after its current exchange; a command sent later still goes out.
        /// </summary>
        protected void StopPolling() => stop.Cancel();

        public void Dispose()
        {
            disposed = true;
            stop.Cancel();
            initializedSub?.Dispose();
            commsFailedSub?.Dispose();
            adapter.Dispose();
        }
    }
}
