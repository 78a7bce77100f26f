namespace Pelrenia.Core.DataObjects
{
    /// <summary>
    /// A heart-rate reading: the pulse shown to the user, the average (or second sensor) pulse, a
    /// count of readings behind it, and where it came from. -1 marks a part as unknown.
    /// </summary>
    public class Pulse
    {
        public enum Source
        {
            None = 0,
            Hand = 1,
            Chest = 2,
            Polar = 3,
            Bluetooth = 4,
            Console = 5,
            Ble = Bluetooth
        }

        public int UserPulse { get; set; }
        public int AveragePulse { get; set; }
        public int PulseCount { get; set; }
        public Source PulseSource { get; }

        /// <summary>
        /// The average and the count under the names 020's equipment-free console keeps its running
        /// mean with.
        /// </summary>
        public int Average { get => AveragePulse; set => AveragePulse = value; }
        public int Count { get => PulseCount; set => PulseCount = value; }

        public Pulse(int userPulse, int averagePulse, int pulseCount, Source pulseSource)
        {
            UserPulse = userPulse;
            AveragePulse = averagePulse;
            PulseCount = pulseCount;
            PulseSource = pulseSource;
        }

        public override bool Equals(object obj) =>
            obj is Pulse p && p.UserPulse == UserPulse && p.AveragePulse == AveragePulse &&
            p.PulseCount == PulseCount && p.PulseSource == PulseSource;

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() =>
            $"[Pulse: UserPulse={UserPulse}, AveragePulse={AveragePulse}, PulseCount={PulseCount}, PulseSource={PulseSource}]";
    }
}
