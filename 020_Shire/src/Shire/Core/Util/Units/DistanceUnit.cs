/*
 * Distance units; Meter, Kilometer and Mile are aliases for M, Km and Mi.
 */
namespace Shire.Core.Util.Units
{
    public enum DistanceUnit
    {
        Mi,
        Km,
        M,
        Ft,
        In,
        Meter = M,
        Kilometer = Km,
        Mile = Mi
    }
}
