/*
 * Turns the console's Kph value into a double and forwards watching, reading the latest value and
 * setting it to the read-write base, the three members IKphFacade adds.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Kph)]
    public class KphFacade : ReadWriteValueFacade<double>, IKphFacade
    {
        public override FitnessValue Type => FitnessValue.Kph;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to Kph");

            // An integer reading such as 8 becomes 8.0.
            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveKphChanges() => ObserveChanges();
        public double GetMostRecentKph() => GetMostRecentValue();
        /// <summary>
        /// Awaits the base SetValueAsync and returns its bool unchanged.
        /// </summary>
        public async Task<bool> SetKphAsync(double kph) => await SetValueAsync(kph);

        public KphFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
