/*
 * Exposes RPM as a readable and writable int value, built on ReadWriteValueFacade<int>.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Rpm)]
    public class RpmFacade : ReadWriteValueFacade<int>, IRpmFacade
    {
        public override FitnessValue Type => FitnessValue.Rpm;

        public override int Convert(object raw)
        {
            // Numbers are rounded to int by Convert.ToInt32; anything else throws.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to current distance");
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveRpmChanges() => ObserveChanges();

        public int GetMostRecentRpm() => GetMostRecentValue();

        public async Task<int> GetRpmAsync() => await GetValueAsync();

        public void SetRpm(int rpm) => SetValue(rpm);

        /// <summary>
        /// The bool returned by SetValueAsync is discarded. The caller can await completion but
        /// cannot see whether the write succeeded.
        /// </summary>
        public async Task SetRpmAsync(int rpm) => await SetValueAsync(rpm);
        
        public RpmFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
