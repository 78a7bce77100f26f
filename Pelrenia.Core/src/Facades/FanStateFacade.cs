/*
 * Presents the console's fan state as a typed value that can be observed, read and written:
 * Convert vets raw console values, and each named member forwards to the matching generic
 * operation of ReadWriteValueFacade, which receives the console manager.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.FanState)]
    public class FanStateFacade : ReadWriteValueFacade<FanState>, IFanStateFacade
    {
        public override FitnessValue Type => FitnessValue.FanState;

        public override FanState Convert(object raw)
        {
            // Accepts only a value that already is a FanState; nothing is coerced, and any other
            // type raises ArgumentException.
            if (!(raw is FanState))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to FanState");
            
            return (FanState) raw;
        }

        public IObservable<FitnessValueChange<FanState>> ObserveFanStateChanges() => ObserveChanges();
        public FanState GetMostRecentFanState() => GetMostRecentValue();
        public async Task<FanState> GetFanStateAsync() => await GetValueAsync();
        public void SetFanState(FanState fanState) => SetValue(fanState);
        public async Task<bool> SetFanStateAsync(FanState fanState) => await SetValueAsync(fanState);

        public FanStateFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
