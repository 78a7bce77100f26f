/*
 * Lists what a feature needs from the hardware: goal-based and hide-by-goal flags, each required
 * capability, and the required BitFields.
 */
using System.Collections.Generic;
using Shire.Core.FitPro.Equipment.Bits;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.Interfaces
{
    public interface IHardwareDependent
    {
        bool IsGoalBased { get; }
        bool HideWhenTimeBased { get; }
        bool HideWhenDistanceBased { get; }
        bool RequiresKph { get; }
        bool RequiresIncline { get; }
        bool RequiresResistance { get; }
        bool RequiresGear { get; }
        bool RequiresHeartMonitor { get; }
        bool RequiresVerticalGain { get; }
        bool RequiresVerticalNet { get; }
        IList<BitField> RequiredBitFields { get; }
    }
}
