/*
 * Gives a user's default maximum heart rate as 220 minus age, e.g. age 40 gives 180; an age of
 * zero or below keeps 185.
 */
using fenreVio.Api.DataObjects;

namespace Wolf.Core.ViewModels.Settings.InWorkout
{
    public static class MaxHeartRateUtils {

        public const int DefaultMaxHR = 185;
        const int MaxHRAgeBase = 220;

        public static int UserDefaultMaxHR(User user)
        {
            var userMaxHR = DefaultMaxHR;
            var age = user.Age;
            if (age > 0){
                userMaxHR = MaxHRAgeBase - age;
            }
            return userMaxHR;
        }
    }
}
