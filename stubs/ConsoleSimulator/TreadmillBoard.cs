// Stand-in for a treadmill's (or, made with Device.FitnessBike, a bike's) console board (no hardware here): keeps a table of field values,
// answers the FitPro1 start-up commands, applies writes, answers reads from its table, and moves
// its values as a running belt would. Speaks the virtual-console TCP framing: every frame is
// BE CE <len> <payload>, a message goes as an FE 02 <len> <count> packet and 20-byte packets; a client whose
// first byte is not BE is a built-in's USB link (the host's USB bus): raw command frames in, raw replies out; the bus
// asks each link's device for its descriptor (vendor 0x213C, product 2: the console; 3: the board's bootloader, which
// it runs after the app's reset command, Update, until the update's exit; each restart drops the board's USB links).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;

namespace ConsoleSimulator
{
    public class TreadmillBoard : IDisposable
    {
        public const int DefaultPort = 34567;
        private const int PacketSize = 20;

        // The board's identity.
        public const int SerialNumber = 0x00C0FFEE;
        public const int Model = 0x9C41;
        public const int PartNumber = 0x5B795;
        public const int MasterLibraryVersion = 3;
        public const string ConsoleName = "Sim Treadmill";
        public const string BrainboardSerial = "SIM0001";

        internal static readonly BitField[] SupportedFields =
        {
            BitField.Kph, BitField.Grade, BitField.Volume, BitField.Pulse, BitField.RunningTime,
            BitField.WorkoutMode, BitField.ActualKph, BitField.ActualIncline, BitField.CurrentTime,
            BitField.CurrentDistance, BitField.CurrentCalories, BitField.GoalTime, BitField.Weight,
            BitField.MaxGrade, BitField.MinGrade, BitField.MaxKph, BitField.MinKph, BitField.IdleTimeout,
            BitField.PauseTimeout, BitField.SystemUnits, BitField.MaxWeight, BitField.WarmupTimeout,
            BitField.CoolDownTimeout, BitField.IsClubUnit, BitField.IdleModeLockout, BitField.StartRequested,
            BitField.RequireStartRequested, BitField.KeyObject, BitField.VerticalMeterGain, BitField.VerticalMeterNet
        };

        // A bike's: no belt or deck (its speed, the wheel's, has no range to set; no incline), its resistance levels, the rider's
        // cadence and power.
        internal static readonly BitField[] BikeFields = SupportedFields.Except(new[]
        {
            BitField.Grade, BitField.ActualIncline, BitField.MaxGrade, BitField.MinGrade, BitField.MaxKph, BitField.MinKph,
            BitField.VerticalMeterGain, BitField.VerticalMeterNet
        }).Concat(new[] { BitField.Resistance, BitField.MaxResistanceLevel, BitField.Rpm, BitField.Watts }).ToArray();
        public const int MaxResistance = 20;
        // The bike's rider pedals at 60 rpm while the workout runs, the wheel going 0.25 kph a turn a minute.
        private const int Cadence = 60;
        private const double KphPerRpm = 0.25;

        private static readonly Command[] SupportedCommands =
        {
            Command.ReadWriteData, Command.SupportedDevices, Command.DeviceInfo, Command.SystemInfo,
            Command.VersionInfo, Command.SupportedCommands, Command.VerifySecurity, Command.SerialNumber,
            Command.Calibrate
        };

        private readonly object tableLock = new object();
        private readonly Dictionary<BitField, object> table = new Dictionary<BitField, object>();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private TcpListener listener;
        private Timer belt;
        private DateTime lastTick;
        private double distanceMeters;
        private double runningSeconds;
        private double modeSeconds;
        private bool keyOutInWorkout;
        // the incline's calibration runs through its range: the board answers InProgress until it is done
        private DateTime? calibratedAt;
        // the belt's set speed, the mode and its clock when it was paused: a resume (the app's or the start key's) goes back to them
        private double pausedKph;
        private WorkoutMode pausedMode;
        private double pausedModeSeconds;
        // Where the pulse comes from: the chest strap the board receives (as the runner wears one), or the hand grips.
        private Pulse.Source pulseSource = Pulse.Source.Chest;
        // The board's USB links, and its bootloader while it runs one (null: the console runs).
        private readonly List<TcpClient> usbLinks = new List<TcpClient>();
        private Bootloader bootloader;

        public int Port { get; private set; }

        /// <summary>
        /// The machine the board drives (the device it names besides itself): Treadmill or FitnessBike.
        /// </summary>
        public Device Machine { get; }

        private BitField[] Fields => Machine == Device.Treadmill ? SupportedFields : BikeFields;

        /// <summary>
        /// Told each value the app writes (field, value sent, value the board keeps).
        /// </summary>
        public Action<string> Log { get; set; }

        /// <summary>
        /// How fast the belt follows the set speed (kph per second) and the deck the set grade
        /// (percent per second).
        /// </summary>
        public double Acceleration { get; set; } = 4;
        public double InclineRate { get; set; } = 2;

        /// <summary>
        /// True once a client has unlocked the board with the right security hash.
        /// </summary>
        public bool Unlocked { get; private set; }

        /// <summary>
        /// A faulted board stops answering, as a hung board does.
        /// </summary>
        public bool Faulted { get; private set; }

        /// <summary>
        /// A club's (commercial) console: its system info says so.
        /// </summary>
        public bool Club { get; set; }

        public TreadmillBoard(Device machine = Device.Treadmill)
        {
            Machine = machine;
            table[BitField.Resistance] = 1d;
            table[BitField.MaxResistanceLevel] = MaxResistance;
            table[BitField.Rpm] = 0;
            table[BitField.Watts] = 0;
            table[BitField.Kph] = 0d;
            table[BitField.ActualKph] = 0d;
            table[BitField.Grade] = 0d;
            table[BitField.ActualIncline] = 0d;
            table[BitField.MaxKph] = 20d;
            table[BitField.MinKph] = 0.8;
            table[BitField.MaxGrade] = 15d;
            table[BitField.MinGrade] = -3d;
            table[BitField.WorkoutMode] = WorkoutMode.Idle;
            table[BitField.Pulse] = new Pulse(0, 0, 0, Pulse.Source.None);
            table[BitField.Volume] = 5;
            table[BitField.RunningTime] = 0;
            table[BitField.CurrentTime] = 0;
            table[BitField.CurrentDistance] = 0;
            table[BitField.CurrentCalories] = 0d;
            table[BitField.VerticalMeterGain] = 0d;
            table[BitField.VerticalMeterNet] = 0d;
            table[BitField.GoalTime] = 0;
            table[BitField.Weight] = 75d;
            table[BitField.IdleTimeout] = 600;
            table[BitField.PauseTimeout] = 300;
            table[BitField.WarmupTimeout] = 180;
            table[BitField.CoolDownTimeout] = 180;
            table[BitField.SystemUnits] = true;
            table[BitField.MaxWeight] = 159d;
            table[BitField.IsClubUnit] = false;
            table[BitField.IdleModeLockout] = false;
            table[BitField.RequireStartRequested] = true;
            table[BitField.StartRequested] = false;
            // The key last pressed (its 14 bytes as read; none yet): the app waits for the start key only on a board that reports its keys.
            table[BitField.KeyObject] = new byte[14];
        }

        internal object Get(BitField field)
        {
            lock (tableLock)
                return table.TryGetValue(field, out var value) ? value : null;
        }

        /// <summary>
        /// A key pressed on the console itself: the field is set as a write would set it.
        /// </summary>
        internal void Press(BitField field, object value)
        {
            lock (tableLock)
                Write(field, value);
        }

        /// <summary>
        /// What the person at the machine does, one line: start, stop, speed N|+|-, incline N|+|-, resistance N|+|- (a bike),
        /// key out|in (the safety key), fault [off]. Returns what the board shows then, or why it refused.
        /// The start key on an idle belt raises a start request while RequireStartRequested is set (as it is
        /// at power-up; the app then starts the workout), else it runs the belt; IdleModeLockout refuses it.
        /// </summary>
        public string Input(string line)
        {
            var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            var arg = words.Length > 1 ? words[1] : "";
            lock (tableLock)
            {
                var mode = (WorkoutMode) table[BitField.WorkoutMode];
                switch (words[0])
                {
                    case "start":
                        if (mode == WorkoutMode.Dmk)
                            return "refused: the safety key is out";
                        if (mode == WorkoutMode.Idle && (bool) table[BitField.IdleModeLockout])
                            return "refused: the console is locked out";
                        // A board that requires a start request asks the app, which starts the workout.
                        if (mode == WorkoutMode.Idle && (bool) table[BitField.RequireStartRequested])
                        {
                            table[BitField.StartRequested] = true;
                            return "start requested";
                        }
                        Write(BitField.WorkoutMode, mode == WorkoutMode.Pause ? WorkoutMode.Resume : WorkoutMode.Running);
                        if (mode != WorkoutMode.Pause || (double) table[BitField.Kph] <= 0)
                            Write(BitField.Kph, table[BitField.MinKph]);
                        break;
                    case "stop":
                        Write(BitField.WorkoutMode, mode is WorkoutMode.Running or WorkoutMode.WarmUp or WorkoutMode.CoolDown ? WorkoutMode.Pause : WorkoutMode.Results);
                        break;
                    case "speed":
                    case "incline":
                    case "resistance":
                        var field = words[0] == "speed" ? BitField.Kph : words[0] == "incline" ? BitField.Grade : BitField.Resistance;
                        var step = words[0] == "speed" ? 0.8 : words[0] == "incline" ? 0.5 : 1;
                        if (!Fields.Contains(field))
                            return $"refused: no {words[0]} on this machine";
                        var current = (double) table[field];
                        double value;
                        if (arg == "+") value = current + step;
                        else if (arg == "-") value = current - step;
                        else if (!double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                            return $"refused: {words[0]} N|+|-";
                        if (mode == WorkoutMode.Dmk)
                            return "refused: the safety key is out";
                        Write(field, value);
                        break;
                    case "key":
                        if (arg != "out" && arg != "in")
                            return "refused: key out|in";
                        // The key back in after it was pulled during a workout leaves the workout paused (start resumes it), unless it ended meanwhile.
                        Write(BitField.WorkoutMode, arg == "out" ? WorkoutMode.Dmk : keyOutInWorkout && mode == WorkoutMode.Dmk ? WorkoutMode.Pause : WorkoutMode.Idle);
                        if (arg == "out")
                        {
                            table[BitField.Kph] = 0d;
                            keyOutInWorkout = mode == WorkoutMode.Running || mode == WorkoutMode.WarmUp || mode == WorkoutMode.CoolDown || mode == WorkoutMode.Pause
                                              || (keyOutInWorkout && mode == WorkoutMode.Dmk);
                        }
                        else
                            keyOutInWorkout = false;
                        break;
                    case "volume":
                        // the console's own volume keys
                        if (!int.TryParse(arg, out var volume))
                            return "refused: volume N";
                        table[BitField.Volume] = volume;
                        break;
                    case "fault":
                        Faulted = arg != "off";
                        break;
                    case "pulse":
                        if (arg != "chest" && arg != "hand")
                            return "refused: pulse chest|hand";
                        pulseSource = arg == "chest" ? Pulse.Source.Chest : Pulse.Source.Hand;
                        break;
                    default:
                        return "refused: start | stop | speed N|+|- | incline N|+|- | resistance N|+|- | key out|in | volume N | fault [off] | pulse chest|hand";
                }

                var controls = Machine == Device.Treadmill ? $"speed {table[BitField.Kph]} kph, incline {table[BitField.Grade]} %"
                    : $"resistance {table[BitField.Resistance]}, rpm {table[BitField.Rpm]}, watts {table[BitField.Watts]}";
                return $"mode {table[BitField.WorkoutMode]}, {controls}, time {table[BitField.RunningTime]} s, " +
                       $"distance {table[BitField.CurrentDistance]} m, calories {(double) table[BitField.CurrentCalories]:0}, vertical {(double) table[BitField.VerticalMeterGain]:0.0} m{(Faulted ? ", faulted" : "")}";
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 takes a free one).
        /// </summary>
        public void Start(int port = DefaultPort)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint) listener.LocalEndpoint).Port;
            lastTick = DateTime.UtcNow;
            belt = new Timer(_ => Tick(), null, 100, 100);
            Task.Run(AcceptLoop);
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stop.Token);
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var header = new byte[3];
                var packets = new List<byte[]>();
                var expected = 0;
                try
                {
                    while (!stop.IsCancellationRequested)
                    {
                        await stream.ReadExactlyAsync(header, stop.Token);
                        if (header[0] != 0xBE)
                        {
                            await ServeUsb(client, stream, header);
                            return;
                        }
                        if (header[1] != 0xCE)
                            return;

                        var payload = new byte[header[2]];
                        await stream.ReadExactlyAsync(payload, stop.Token);

                        if (payload.Length >= 4 && payload[0] == 0xFE)
                        {
                            packets.Clear();
                            expected = payload[3] - 1;
                            continue;
                        }

                        packets.Add(payload);
                        if (payload[0] != 0xFF && packets.Count < expected)
                            continue;

                        var message = packets.SelectMany(p => p.Skip(2).Take(p[1])).ToArray();
                        packets.Clear();

                        var reply = Faulted ? null : Handle(Unwrap(message));
                        if (reply != null)
                        {
                            var frames = Frame(reply);
                            await stream.WriteAsync(frames, 0, frames.Length, stop.Token);
                        }
                    }
                }
                catch (Exception)
                {
                    // The client went away.
                }
            }
        }

        /// <summary>
        /// The USB format: each command is its raw frame [Device, Len, CmdId, ..., checksum] (begun by the bytes
        /// already read), each reply the raw frame, one transfer; the bus's setup packet asking for the device
        /// descriptor (80 06 00 01 ...) is answered with it; while the bootloader runs, its packets go to it.
        /// </summary>
        private async Task ServeUsb(TcpClient client, NetworkStream stream, byte[] begun)
        {
            lock (usbLinks)
                usbLinks.Add(client);
            try
            {
                var pending = new List<byte>(begun);
                while (!stop.IsCancellationRequested)
                {
                    int length;
                    while (pending.Count < (length = Needed(pending)))
                    {
                        var more = new byte[64];
                        var count = await stream.ReadAsync(more, stop.Token);
                        if (count == 0)
                            return;
                        pending.AddRange(more.Take(count));
                    }

                    var message = pending.Take(length).ToArray();
                    pending.RemoveRange(0, length);
                    byte[] reply = null;
                    var loader = bootloader;
                    if (message[0] == 0x80)
                        reply = message[1] == 0x06 && message[3] == 0x01 ? DeviceDescriptor((byte) (loader == null ? 2 : 3)) : null;
                    else if (loader == null)
                        reply = Faulted ? null : Handle(message);
                    else if (message[0] == Bootloader.StartOfPacket)
                    {
                        reply = loader.Handle(message, out var exit);
                        if (exit)
                            Restart(null);
                    }

                    if (reply != null)
                        await stream.WriteAsync(reply, stop.Token);
                }
            }
            finally
            {
                lock (usbLinks)
                    usbLinks.Remove(client);
            }
        }

        /// <summary>
        /// Bytes the transfer begun in <paramref name="pending"/> takes: a setup packet 8, a bootloader packet its
        /// length (a byte that begins none is dropped alone), a FitPro frame its length byte.
        /// </summary>
        private int Needed(List<byte> pending)
        {
            if (pending.Count == 0)
                return 1;
            if (pending[0] == 0x80)
                return 8;
            if (bootloader != null)
                return pending[0] == Bootloader.StartOfPacket ? Bootloader.Needed(pending) : 1;
            return pending.Count < 2 ? 2 : Math.Max((int) pending[1], 2);
        }

        /// <summary>
        /// The USB device descriptor: vendor 0x213C, the product (2: the console, 3: the bootloader).
        /// </summary>
        private static byte[] DeviceDescriptor(byte product) =>
            new byte[] { 18, 1, 0x00, 0x02, 0, 0, 0, 64, 0x3C, 0x21, product, 0, 0x00, 0x01, 1, 2, 3, 1 };

        /// <summary>
        /// The board restarts, into its bootloader or (null) its console: its USB device leaves the bus, so its links end.
        /// </summary>
        private void Restart(Bootloader next)
        {
            var done = bootloader;
            bootloader = next;
            Log?.Invoke(next != null ? "board reset: bootloader (USB 213C:0003)" : $"bootloader exit: {done?.RowsProgrammed} rows programmed, console (USB 213C:0002)");
            lock (usbLinks)
            {
                foreach (var link in usbLinks)
                    link.Dispose();
                usbLinks.Clear();
            }
        }

        /// <summary>
        /// Drops the 02 04 02 len prefix of the Bluetooth format.
        /// </summary>
        private static byte[] Unwrap(byte[] message)
        {
            if (message.Length >= 4 && message[0] == 0x02 && message[1] == 0x04 && message[2] == 0x02)
                return message.Skip(4).Take(message[3]).ToArray();
            return message;
        }

        /// <summary>
        /// The reply as the console expects it: prefixed, split into packets, each padded to 20
        /// bytes and framed.
        /// </summary>
        private static byte[] Frame(byte[] reply)
        {
            var content = new byte[] { 0x02, 0x04, 0x02, (byte) reply.Length }.Concat(reply).ToArray();
            var group = new FitProCommunicationGroup(content);
            using (var ms = new MemoryStream())
            {
                foreach (var packet in group.RequestBytes)
                {
                    ms.Write(new byte[] { 0xBE, 0xCE, PacketSize });
                    var padded = new byte[PacketSize];
                    Array.Copy(packet, padded, packet.Length);
                    ms.Write(padded);
                }

                return ms.ToArray();
            }
        }

        private static byte[] Reply(Device device, Command id, CmdStatus status, byte[] data = null)
        {
            data = data ?? new byte[0];
            var bytes = new byte[data.Length + 5];
            bytes[0] = (byte) device;
            bytes[1] = (byte) bytes.Length;
            bytes[2] = (byte) id;
            bytes[3] = (byte) status;
            data.CopyTo(bytes, 4);
            bytes[bytes.Length - 1] = EquipmentUtil.GetCheckSum(bytes);
            return bytes;
        }

        private byte[] Handle(byte[] cmd)
        {
            if (cmd.Length < 4 || cmd[1] > cmd.Length || bootloader != null)
                return null;

            var device = (Device) cmd[0];
            var id = (Command) cmd[2];
            if (cmd[cmd[1] - 1] != EquipmentUtil.GetCheckSum(cmd))
                return Reply(device, id, CmdStatus.UnknownFailure);

            if (device != Device.Main && device != Machine)
                return Reply(device, id, CmdStatus.DevNotSupported);

            var content = cmd.Skip(3).Take(cmd[1] - 4).ToArray();
            switch (id)
            {
                case Command.DeviceInfo:
                    return Reply(device, id, CmdStatus.Done, DeviceInfo(device, device == Machine ? Fields : new BitField[0]));
                case Command.SupportedDevices:
                    return Reply(device, id, CmdStatus.Done, new byte[] { 1, (byte) Machine });
                case Command.SupportedCommands:
                    return Reply(device, id, CmdStatus.Done, SupportedCommands.Select(x => (byte) x).ToArray());
                case Command.SystemInfo:
                    return Reply(device, id, CmdStatus.Done, SystemInfo(Machine == Device.Treadmill ? ConsoleName : "Sim Bike", Club));
                case Command.VersionInfo:
                    return Reply(device, id, CmdStatus.Done, VersionInfo());
                case Command.SerialNumber:
                    var serial = System.Text.Encoding.ASCII.GetBytes(BrainboardSerial);
                    return Reply(device, id, CmdStatus.Done, new[] { (byte) serial.Length }.Concat(serial).ToArray());
                case Command.VerifySecurity:
                    return VerifySecurity(device, id, content);
                case Command.ReadWriteData:
                    return ReadWriteData(device, id, content);
                case Command.Calibrate:
                    calibratedAt ??= DateTime.UtcNow.AddSeconds(6);
                    if (DateTime.UtcNow < calibratedAt)
                        return Reply(device, id, CmdStatus.InProgress);
                    calibratedAt = null;
                    return Reply(device, id, CmdStatus.Done);
                case Command.Update when device == Device.Main:
                    // the board resets into its bootloader (a reset answers nothing)
                    Restart(new Bootloader());
                    return null;
                default:
                    return Reply(device, id, CmdStatus.CmdNotSupported);
            }
        }

        private static byte[] DeviceInfo(Device device, BitField[] fields)
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write((byte) 1); // software version
                bw.Write((byte) 1); // hardware version
                bw.Write((uint) SerialNumber);
                bw.Write((ushort) Manufacturer.ICON);
                var sections = fields.Length == 0 ? 0 : fields.Max(x => (int) x) / 8 + 1;
                bw.Write((byte) sections);
                for (var i = 0; i < sections; i++)
                    bw.Write(EquipmentUtil.GetHeaderDataBitBytesForSection(fields.Where(x => (int) x / 8 == i).Select(x => (int) x)));
                return ms.ToArray();
            }
        }

        private static byte[] SystemInfo(string consoleName, bool club)
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write((ushort) 32);    // config size
                bw.Write((byte) SystemDeviceInfo.SystemConfiguration.SingleMaster);
                bw.Write((uint) Model);
                bw.Write((uint) PartNumber);
                bw.Write((ushort) 250);   // cpu use, thousandths
                bw.Write((byte) 6);       // tasks
                bw.Write((ushort) 10);    // interval time
                bw.Write((uint) 48000000); // cpu frequency
                bw.Write((ushort) 100);   // polling frequency
                bw.Write(true);           // metric by default
                bw.Write(club);           // commercial (a club's) or home market
                bw.Write((byte) 1);       // config lib version
                bw.Write((byte) SystemDeviceInfo.SystemLanguage.English);
                bw.Write((byte) 0);       // no MCU name
                var name = System.Text.Encoding.ASCII.GetBytes(consoleName);
                bw.Write((byte) name.Length);
                bw.Write(name);
                return ms.ToArray();
            }
        }

        private static byte[] VersionInfo()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write((byte) MasterLibraryVersion);
                bw.Write((ushort) 12);   // build
                bw.Write(new byte[17]);  // no BLE library
                bw.Write((byte) 1);      // config tool version
                bw.Write((ushort) 0);    // BLE SDK version
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Unlocks when the hash and key match the board's own serial, part and model numbers.
        /// </summary>
        private byte[] VerifySecurity(Device device, Command id, byte[] content)
        {
            var hash = EquipmentUtil.CalculateSecurityHash(SerialNumber, PartNumber, Model);
            var key = content.Length >= 36 ? BitConverter.ToInt32(content, 32) : -1;
            Unlocked = content.Length >= 36 && content.Take(32).SequenceEqual(hash) && key == 8 * MasterLibraryVersion;
            return Reply(device, id, Unlocked ? CmdStatus.Done : CmdStatus.Failed, new[] { (byte) (Unlocked ? 1 : 0) });
        }

        private static List<BitField> FieldsOf(byte[] content, ref int index)
        {
            var fields = new List<BitField>();
            int sections = content[index++];
            for (var s = 0; s < sections; s++, index++)
                for (var bit = 0; bit < 8; bit++)
                    if ((content[index] & (1 << bit)) != 0)
                        fields.Add((BitField) (s * 8 + bit));
            return fields;
        }

        private byte[] ReadWriteData(Device device, Command id, byte[] content)
        {
            try
            {
                var index = 0;
                var writes = FieldsOf(content, ref index);
                var written = new List<(BitField, object)>();
                foreach (var field in writes)
                {
                    var size = field == BitField.Resistance ? 2 : field.GetConverter().Size;
                    written.Add((field, FromBytes(field, content.Skip(index).Take(size).ToArray())));
                    index += size;
                }

                var reads = FieldsOf(content, ref index);
                if (writes.Concat(reads).Any(x => !Fields.Contains(x)))
                    return Reply(device, id, CmdStatus.Failed);

                lock (tableLock)
                {
                    foreach (var (field, value) in written)
                    {
                        Write(field, value);
                        Log?.Invoke($"app set {field} {value} -> {table[field]}");
                    }

                    var data = reads.SelectMany(x => table[x] as byte[] ?? ToBytes(x, table[x])).ToArray();
                    // A start request is reported once, as a key press: the next press is a new request.
                    if (reads.Contains(BitField.StartRequested))
                        table[BitField.StartRequested] = false;
                    return Reply(device, id, CmdStatus.Done, data);
                }
            }
            catch (Exception)
            {
                return Reply(device, id, CmdStatus.Failed);
            }
        }

        // Resistance goes as its share of the top level's 10000, as the app scales it (the converter map holds no resistance
        // converter here: it takes a console's levels).
        private static object FromBytes(BitField field, byte[] bytes) => field == BitField.Resistance
            ? Math.Round(BitConverter.ToUInt16(bytes, 0) * MaxResistance / 10000d) : field.GetConverter().BytesToData(bytes);

        private static byte[] ToBytes(BitField field, object value) => field == BitField.Resistance
            ? BitConverter.GetBytes((ushort) ((double) value * 10000 / MaxResistance)) : field.GetConverter().DataToBytes(value);

        private void Write(BitField field, object value)
        {
            switch (field)
            {
                case BitField.Resistance:
                    table[field] = Math.Min(Math.Max(Math.Round((double) value), 1), MaxResistance);
                    break;
                case BitField.Kph:
                    var kph = (double) value;
                    table[field] = kph <= 0 ? 0 : Math.Min(Math.Max(kph, (double) table[BitField.MinKph]), (double) table[BitField.MaxKph]);
                    // Setting a speed on an idle belt starts it.
                    if (kph > 0 && (WorkoutMode) table[BitField.WorkoutMode] == WorkoutMode.Idle)
                        table[BitField.WorkoutMode] = WorkoutMode.Running;
                    break;
                case BitField.Grade:
                    table[field] = Math.Min(Math.Max((double) value, (double) table[BitField.MinGrade]), (double) table[BitField.MaxGrade]);
                    break;
                case BitField.WorkoutMode:
                    var mode = (WorkoutMode) value;
                    table[BitField.StartRequested] = false;
                    var was = (WorkoutMode) table[field];
                    if (mode is (WorkoutMode.Pause or WorkoutMode.Dmk) && was is not (WorkoutMode.Pause or WorkoutMode.Dmk))
                        (pausedKph, pausedMode, pausedModeSeconds) = ((double) table[BitField.Kph], was, modeSeconds);
                    // A resume goes back to the warm-up or cool-down it paused, its clock where it stopped; else the belt runs.
                    var backTo = was == WorkoutMode.Pause && mode == WorkoutMode.Resume && (pausedMode == WorkoutMode.WarmUp || pausedMode == WorkoutMode.CoolDown);
                    modeSeconds = backTo ? pausedModeSeconds : 0;
                    table[field] = mode == WorkoutMode.Resume ? (backTo ? pausedMode : WorkoutMode.Running) : mode;
                    if (was == WorkoutMode.Pause && (mode == WorkoutMode.Resume || mode == WorkoutMode.Running))
                        table[BitField.Kph] = pausedKph;
                    if (mode == WorkoutMode.Pause || mode == WorkoutMode.Results || mode == WorkoutMode.Idle)
                        table[BitField.Kph] = 0d;
                    if (mode == WorkoutMode.Idle)
                    {
                        distanceMeters = 0;
                        runningSeconds = 0;
                        table[BitField.RunningTime] = 0;
                        table[BitField.CurrentTime] = 0;
                        table[BitField.CurrentDistance] = 0;
                        table[BitField.CurrentCalories] = 0d;
                        table[BitField.VerticalMeterGain] = 0d;
                        table[BitField.VerticalMeterNet] = 0d;
                    }
                    break;
                default:
                    table[field] = value;
                    break;
            }
        }

        /// <summary>
        /// The belt and deck move toward their set points; while running the clocks, distance,
        /// calories and pulse follow.
        /// </summary>
        private void Tick()
        {
            lock (tableLock)
            {
                var now = DateTime.UtcNow;
                var seconds = (now - lastTick).TotalSeconds;
                lastTick = now;

                // A bike's wheel follows the rider's cadence while the workout runs.
                var pedalling = (WorkoutMode) table[BitField.WorkoutMode] is WorkoutMode.Running or WorkoutMode.WarmUp or WorkoutMode.CoolDown;
                if (Machine != Device.Treadmill)
                    table[BitField.Kph] = pedalling ? Cadence * KphPerRpm : 0d;
                var actual = (double) table[BitField.ActualKph];
                var set = (double) table[BitField.Kph];
                actual = Approach(actual, set, Acceleration * seconds);
                table[BitField.ActualKph] = Math.Round(actual, 2);
                // its power: a quarter watt a turn a minute and resistance level
                table[BitField.Rpm] = (int) Math.Round(actual / KphPerRpm);
                table[BitField.Watts] = (int) Math.Round((int) table[BitField.Rpm] * (double) table[BitField.Resistance] / 4);

                table[BitField.ActualIncline] = Math.Round(
                    Approach((double) table[BitField.ActualIncline], (double) table[BitField.Grade], InclineRate * seconds), 2);

                // Warm-up and cool-down end at the timeouts the app set: then running, or the results.
                var current = (WorkoutMode) table[BitField.WorkoutMode];
                if (current == WorkoutMode.WarmUp || current == WorkoutMode.CoolDown)
                {
                    modeSeconds += seconds;
                    var timeout = current == WorkoutMode.WarmUp ? BitField.WarmupTimeout : BitField.CoolDownTimeout;
                    // The board's clock counts the warm-up's or cool-down's time down from its timeout.
                    table[BitField.CurrentTime] = Math.Max(0, (int) (Convert.ToDouble(table[timeout]) - modeSeconds));
                    if (modeSeconds >= Convert.ToDouble(table[timeout]))
                        Write(BitField.WorkoutMode, current == WorkoutMode.WarmUp ? WorkoutMode.Running : WorkoutMode.Results);
                }

                if ((WorkoutMode) table[BitField.WorkoutMode] != WorkoutMode.Running)
                    return;

                var meters = actual / 3.6 * seconds;
                distanceMeters += meters;
                runningSeconds += seconds;
                table[BitField.CurrentDistance] = (int) distanceMeters;
                table[BitField.RunningTime] = (int) runningSeconds;
                table[BitField.CurrentTime] = (int) runningSeconds;
                // The climb: the metres run times the deck's grade (the gain counts only the way up).
                var rise = meters * (double) table[BitField.ActualIncline] / 100d;
                table[BitField.VerticalMeterNet] = (double) table[BitField.VerticalMeterNet] + rise;
                table[BitField.VerticalMeterGain] = (double) table[BitField.VerticalMeterGain] + Math.Max(rise, 0);

                // About one kilocalorie per kilogram and kilometre.
                table[BitField.CurrentCalories] = (double) table[BitField.CurrentCalories] + (double) table[BitField.Weight] * meters / 1000d;

                // The pulse rises with speed; its source byte says strap or grips.
                var pulse = (int) Math.Round(70 + actual * 6);
                table[BitField.Pulse] = new Pulse(pulse, pulse, 0, pulseSource);
            }
        }

        private static double Approach(double current, double target, double step) =>
            current < target ? Math.Min(target, current + step) : Math.Max(target, current - step);

        public void Dispose()
        {
            stop.Cancel();
            belt?.Dispose();
            listener?.Stop();
        }
    }
}
