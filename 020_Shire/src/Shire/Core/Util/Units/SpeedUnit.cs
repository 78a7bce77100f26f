/*
 * Three speed units, Mph, Kph and Mps, numbered 0 to 2.
 */
namespace Shire.Core.Util.Units
{
    public enum SpeedUnit
    {
        Mph,
        Kph,
        Mps
    }
}
