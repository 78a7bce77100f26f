/*
 * Reads the console's CurrentDistance value as a double; its interface builds on the generic
 * IReadOnlyValueFacade<double>, so callers of that interface reach Convert, ObserveChanges,
 * GetValueAsync and GetMostRecentValue directly.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.CurrentDistance)]
    public class CurrentDistanceFacade : ReadOnlyValueFacade<double>, ICurrentDistanceFacade
    {
        public override FitnessValue Type => FitnessValue.CurrentDistance;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to CurrentDistance");

            return System.Convert.ToDouble(raw);
        }

        public CurrentDistanceFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
