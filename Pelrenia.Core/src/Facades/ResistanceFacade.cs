/*
 * Presents the console's Resistance value as a double through the read-write base;
 * IResistanceFacade adds no members, so callers typed as that interface see only Type.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Resistance)]
    public class ResistanceFacade : ReadWriteValueFacade<double>, IResistanceFacade
    {
        public override FitnessValue Type => FitnessValue.Resistance;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to Resistance");

            // Conversion keeps fractions, so 7.5 stays 7.5.
            return System.Convert.ToDouble(raw);
        }

        public ResistanceFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
