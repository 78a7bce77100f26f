/*
 * Reads the console's ActualIncline value as a double and offers its change stream under an
 * incline-specific name; the class builds on the read-only base and adds no setter.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.ActualIncline)]
    public class ActualInclineFacade : ReadOnlyValueFacade<double>, IActualInclineFacade
    {
        public override FitnessValue Type => FitnessValue.ActualIncline;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to ActualIncline");

            // An integer reading such as 3 converts exactly to 3.0.
            return System.Convert.ToDouble(raw);
        }

        /// <summary>
        /// Only forwards to the base ObserveChanges; it is the single member IActualInclineFacade
        /// adds.
        /// </summary>
        public IObservable<FitnessValueChange<double>> ObserveActualInclineChanges() => ObserveChanges();

        public ActualInclineFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
