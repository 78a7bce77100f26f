/*
 * Exposes the sleep timer state as a readable and writable bool. The base classes supply locking,
 * capability checks and logging, and this class only maps raw values and names the accessors.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.SleepTimerState)]
    public class SleepTimerStateFacade : ReadWriteValueFacade<bool>, ISleepTimerStateFacade
    {
        public override FitnessValue Type => FitnessValue.SleepTimerState;

        public override bool Convert(object raw)
        {
            // Strictly requires a boxed bool; numeric or string forms throw.
            if (raw is bool value) return value;
            throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to SleepTimerState");
        }

        public IObservable<FitnessValueChange<bool>> ObserveSleepTimerStateChanges() => ObserveChanges();

        public bool GetMostRecentSleepTimerState() => GetMostRecentValue();

        public async Task<bool> GetSleepTimerStateAsync() => await GetValueAsync();

        /// <summary>
        /// Nothing is returned. An unwritable type or a console error is only logged; use
        /// SetSleepTimerStateAsync to learn the outcome.
        /// </summary>
        public void SetSleepTimerState(bool sleepTimerState) => SetValue(sleepTimerState);

        public async Task<bool> SetSleepTimerStateAsync(bool sleepTimerState) => await SetValueAsync(sleepTimerState);

        public SleepTimerStateFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
