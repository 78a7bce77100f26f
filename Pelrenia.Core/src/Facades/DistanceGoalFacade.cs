/*
 * Presents the console's DistanceGoal value as an int through the read-write base;
 * IDistanceGoalFacade adds no members, so a caller typed as that interface sees only Type.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.DistanceGoal)]
    public class DistanceGoalFacade : ReadWriteValueFacade<int>, IDistanceGoalFacade
    {
        public override FitnessValue Type => FitnessValue.DistanceGoal;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to DistanceGoal");

            // A fractional goal is rounded half to even, so 2.5 becomes 2.
            return System.Convert.ToInt32(raw);
        }

        public DistanceGoalFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
