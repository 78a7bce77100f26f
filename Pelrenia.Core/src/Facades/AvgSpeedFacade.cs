/*
 * Reads the console's AvgSpeedKph value as a double; the class must stay named AvgSpeedFacade,
 * because the factory derives that name from IAvgSpeedFacade, not from the value.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.AvgSpeedKph)]
    public class AvgSpeedFacade : ReadOnlyValueFacade<double>, IAvgSpeedFacade
    {
        public override FitnessValue Type => FitnessValue.AvgSpeedKph;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to AvgSpeed");

            return System.Convert.ToDouble(raw);
        }

        public AvgSpeedFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
