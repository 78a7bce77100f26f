/*
 * Reads the console's MaxKph value as a double through the read-only base; IMaxKphFacade adds no
 * members, so callers holding that interface see only Type.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MaxKph)]
    public class MaxKphFacade : ReadOnlyValueFacade<double>, IMaxKphFacade
    {
        public override FitnessValue Type => FitnessValue.MaxKph;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to MaxKph");

            // Integer readings convert exactly, so 16 becomes 16.0.
            return System.Convert.ToDouble(raw);
        }

        public MaxKphFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
