/*
 * Exposes the total time as a read-only double and, like the motor distance facade, tolerates a
 * null raw value.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.TotalTime)]
    public class TotalTimeFacade : ReadOnlyValueFacade<double>, ITotalTimeFacade
    {
        public override FitnessValue Type => FitnessValue.TotalTime;

        public override double Convert(object raw)
        {
            // Null maps to 0 before the number check. This keeps observed changes with a null Old
            // value, and null reads, from throwing.
            if (raw == null) return 0;
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to TotalTime");
            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveTotalTimeChanges() => ObserveChanges();

        public double GetMostRecentTotalTime() => GetMostRecentValue();

        /// <summary>
        /// Yields 0 on an unsupported or failed read, which cannot be told apart from a real zero.
        /// </summary>
        public async Task<double> GetTotalTimeAsync() => await GetValueAsync();
        
        public TotalTimeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
