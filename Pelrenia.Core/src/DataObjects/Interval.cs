namespace Pelrenia.Core.DataObjects
{
    /// <summary>
    /// A recovery and a work value, as interval fields carry them.
    /// </summary>
    public class Interval
    {
        public double Recovery { get; }
        public double Work { get; }

        public Interval(double recovery, double work)
        {
            Recovery = recovery;
            Work = work;
        }

        public override bool Equals(object obj) => obj is Interval i && i.Recovery == Recovery && i.Work == Work;

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => $"[Interval: Recovery={Recovery}, Work={Work}]";
    }
}
