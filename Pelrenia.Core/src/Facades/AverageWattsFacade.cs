/*
 * Presents the console's AverageWatts value as an int through the read-only base;
 * IAverageWattsFacade adds no members, so callers holding that interface see only Type.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.AverageWatts)]
    public class AverageWattsFacade : ReadOnlyValueFacade<int>, IAverageWattsFacade
    {
        public override FitnessValue Type => FitnessValue.AverageWatts;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to AverageWatts");

            // Whole watts only: ToInt32 rounds halves to even, so 150.5 becomes 150 and 151.5
            // becomes 152.
            return System.Convert.ToInt32(raw);
        }

        public AverageWattsFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
