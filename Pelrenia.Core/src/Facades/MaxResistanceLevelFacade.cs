/*
 * Reads the console's MaxResistanceLevel value as a double, so a fractional limit survives where
 * the int-based facades would round it.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MaxResistanceLevel)]
    public class MaxResistanceLevelFacade : ReadOnlyValueFacade<double>, IMaxResistanceLevelFacade
    {
        public override FitnessValue Type => FitnessValue.MaxResistanceLevel;

        public override double Convert(object raw)
        {
            // Non-numbers are refused before conversion, and raw?.GetType() keeps the message
            // itself from throwing on null.
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to MaxResistanceLevel");

            return System.Convert.ToDouble(raw);
        }

        public MaxResistanceLevelFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
