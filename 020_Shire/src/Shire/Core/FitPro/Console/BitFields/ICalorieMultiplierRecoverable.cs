/*
 * Saves and restores calorie multiplier state: GetRecoveryInfo produces the info that Recover
 * later takes back.
 */
using Shire.Core.Util;
using Pelrenia.Core.Util.Calories;

namespace Shire.Core.FitPro.Console.BitFields
{
    public interface ICalorieMultiplierRecoverable 
    {
        CalorieMultiplierRecoveryInfo GetRecoveryInfo();

        void Recover(CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo);
    }
}
