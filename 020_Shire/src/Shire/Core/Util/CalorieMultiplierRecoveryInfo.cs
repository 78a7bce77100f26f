/*
 * Holds the running raw and decorated calorie totals, the accumulated delta and the last processed
 * time.
 */
namespace Shire.Core.Util
{
    public class CalorieMultiplierRecoveryInfo
    {
        public double PreviousRawCalories { get; set; }

        public double PreviousDecoratedCalories { get; set; }

        public double TotalCalorieDelta { get; set; }

        public int LastTime { get; set; }
    }
}
