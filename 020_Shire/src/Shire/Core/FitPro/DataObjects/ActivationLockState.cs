/*
 * Explicit values; Unlocked is zero, so an unset value reads Unlocked, not Unknown.
 */
namespace Shire.Core.FitPro.DataObjects
{
    public enum ActivationLockState
    {
        Unlocked = 0,
        Locked = 1,
        Unknown = 2
    }
}
