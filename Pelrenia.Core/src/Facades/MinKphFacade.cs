/*
 * Reads the console's MinKph value as a double through the read-only base; IMinKphFacade adds no
 * members, so callers holding that interface see only Type.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MinKph)]
    public class MinKphFacade : ReadOnlyValueFacade<double>, IMinKphFacade
    {
        public override FitnessValue Type => FitnessValue.MinKph;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to MinKph");

            // Integer readings convert exactly, so 1 becomes 1.0.
            return System.Convert.ToDouble(raw);
        }

        public MinKphFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
