/*
 * Exposes the pause timeout as a readable and writable int. Reads and observation come from
 * ReadOnlyValueFacade, and writes go through ReadWriteValueFacade's locked SetValue and
 * SetValueAsync.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.PauseTimeout)]
    public class PauseTimeoutFacade : ReadWriteValueFacade<int>, IPauseTimeoutFacade
    {
        public PauseTimeoutFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }

        public override FitnessValue Type => FitnessValue.PauseTimeout;

        public override int Convert(object raw)
        {
            // Non-numeric input throws; a number becomes an int via Convert.ToInt32.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to PauseTimeout");
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObservePauseTimeoutChanges() => ObserveChanges();

        public int GetMostRecentPauseTimeout() => GetMostRecentValue();

        public async Task<int> GetPauseTimeoutAsync() => await GetValueAsync();

        /// <summary>
        /// This synchronous write returns nothing. An unsupported type or a console exception is
        /// only logged, whereas SetPauseTimeoutAsync reports it as false.
        /// </summary>
        public void SetPauseTimeout(int pauseTimeout) => SetValue(pauseTimeout);

        public async Task<bool> SetPauseTimeoutAsync(int pauseTimeout) => await SetValueAsync(pauseTimeout);
    }
}
