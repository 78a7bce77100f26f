/*
 * The first six values have explicit numbers 0 to 5; Rizhao and NotRizhao follow as 6 and 7.
 */
namespace Shire.Core.FitPro.Equipment.DataObjects
{
    public enum BuiltInType
    {
        NA = 0,
        Argon = 1,
        BCM = 2,
        Classic = 3,
        MTKArgon = 4,
        SamsungArgon = 5,
        Rizhao,
        NotRizhao
    }
}
