/*
 * Exposes the start-requested flag as a read-only bool, read and observed through
 * ReadOnlyValueFacade<bool>.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.StartRequested)]
    public class StartRequestedFacade : ReadOnlyValueFacade<bool>, IStartRequestedFacade
    {
        public override FitnessValue Type => FitnessValue.StartRequested;

        public override bool Convert(object raw)
        {
            // Only a boxed bool converts. Any other raw object throws, and the base getters log
            // the exception and fall back to false.
            if (raw is bool value) return value;
            throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to StartRequested");
        }

        public IObservable<FitnessValueChange<bool>> ObserveStartRequestedChanges() => ObserveChanges();

        public bool GetMostRecentStartRequested() => GetMostRecentValue();

        public async Task<bool> GetStartRequestedAsync() => await GetValueAsync();
        
        public StartRequestedFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
