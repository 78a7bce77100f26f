/*
 * Two weight units: Lb (0) and Kg (1).
 */
namespace Shire.Core.Util.Units
{
    public enum WeightUnit
    {
        Lb,
        Kg
    }
}
