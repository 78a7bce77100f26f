/*
 * Holds a user's calories logged and remaining for each meal and snack, plus a day total that also
 * carries the target. Get fetches the whole set for a given id through the shared DefaultPolicy.
 */
using System.Threading.Tasks;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class CalorieTargets : WebDataObject
    {
        public BreakfastTarget Breakfast { get; set; }
        public MorningSnackTarget MorningSnack { get; set; }
        public LunchTarget Lunch { get; set; }
        public AfternoonSnackTarget AfternoonSnack { get; set; }
        public DinnerTarget Dinner { get; set; }
        public EveningSnackTarget EveningSnack { get; set; }
        public TotalTarget Total { get; set; }

        // get the calorie targets for the user
        public static async Task<CalorieTargets> Get(IFenrevioApiService api, string id)
        {
            var user = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetCalorieTargets(id);
            });
            return user;
        }       

        /// <summary>
        /// The per-meal classes share the same two fields but are separate types, so an instance of
        /// one cannot be assigned to another meal's property.
        /// </summary>
        public class BreakfastTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
        }

        public class MorningSnackTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
        }

        public class LunchTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
        }

        public class AfternoonSnackTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
        }

        public class DinnerTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
        }

        public class EveningSnackTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
        }

        /// <summary>
        /// Only the total carries a Target, which the per-meal classes do not have.
        /// </summary>
        public class TotalTarget
        {
            public int Logged { get; set; }
            public int Remaining { get; set; }
            public int Target { get; set; }
        }
    }
}
