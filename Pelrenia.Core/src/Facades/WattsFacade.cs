/*
 * Converts raw console readings into integer watts; the facade derives from the read-only base, so
 * it offers no setter.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Watts)]
    public class WattsFacade : ReadOnlyValueFacade<int>, IWattsFacade
    {
        public override FitnessValue Type => FitnessValue.Watts;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to Watts");

            // Fractional watts are rounded to the nearest even integer, so 150.5 becomes 150.
            return System.Convert.ToInt32(raw);
        }

        public WattsFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
