using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.CurrentCalories)]
    public class CaloriesFacade : ReadOnlyValueFacade<double>, ICaloriesFacade
    {
        public override FitnessValue Type => FitnessValue.CurrentCalories;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to Calories");

            // A double keeps fractional calories, so 12.7 stays 12.7 where the int facades would
            // round.
            return System.Convert.ToDouble(raw);
        }

        public CaloriesFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
