/*
 * Plain holder for previous raw and decorated calories, a total calorie delta and a last time
 * value.
 */
namespace Pelrenia.Core.Util.Calories
{
    public class CalorieMultiplierRecoveryInfo
    {
        public double PreviousRawCalories { get; set; }
        public double PreviousDecoratedCalories { get; set; }
        public double TotalCalorieDelta { get; set; }
        public int LastTime { get; set; }
    }
}
