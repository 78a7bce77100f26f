/*
 * Reads the console's ActualKph value as a double and exposes the base change stream and
 * latest-value lookup under kph-specific names, the two members IActualKphFacade requires.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.ActualKph)]
    public class ActualKphFacade : ReadOnlyValueFacade<double>, IActualKphFacade
    {
        public override FitnessValue Type => FitnessValue.ActualKph;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to ActualKph");

            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveActualKphChanges() => ObserveChanges();
        /// <summary>
        /// Synchronous, unlike the GetValueAsync of the generic interface; it only forwards to the
        /// base GetMostRecentValue.
        /// </summary>
        public double GetMostRecentActualKph() => GetMostRecentValue();

        public ActualKphFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
