using fenreVio.Api.DataObjects;
using Pelrenia.Core;

namespace Shire.Core.Util.Extensions
{
    public static class ConsoleTypeWotdExtensions
    {
        /// <summary>
        /// The kind of workout of the day the service offers for the machine: the three kinds it
        /// names (cycle, rower, run), run for every machine that is neither a bike nor a rower.
        /// </summary>
        public static WorkoutOfTheDay.WotdType GetWotdType(this ConsoleType type)
        {
            if (type.IsBike())
            {
                return WorkoutOfTheDay.WotdType.Cycle;
            }
            if (type.IsRower())
            {
                return WorkoutOfTheDay.WotdType.Rower;
            }
            return WorkoutOfTheDay.WotdType.Run;
        }
    }
}
