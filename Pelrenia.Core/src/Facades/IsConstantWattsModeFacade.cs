/*
 * Presents the constant-watts mode flag as a readable and writable bool; Convert admits only raw
 * bool values, and the named members forward to ReadWriteValueFacade, with a void setter and an
 * awaitable setter returning the base's bool result.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.IsConstantWattsMode)]
    public class IsConstantWattsModeFacade : ReadWriteValueFacade<bool>, IIsConstantWattsModeFacade
    {
        public override FitnessValue Type => FitnessValue.IsConstantWattsMode;

        public override bool Convert(object raw)
        {
            // The check is a strict type test, so a number or string describing the mode is
            // refused with ArgumentException instead of being interpreted.
            if (!(raw is bool))
                throw new ArgumentException(
                    $"Cannot convert value {raw} with type {raw.GetType()} to IsConstantWattsMode");

            return (bool) raw;
        }

        public IObservable<FitnessValueChange<bool>> ObserveIsConstantWattsModeChanges() => ObserveChanges();
        public bool GetMostRecentIsConstantWattsMode() => GetMostRecentValue();
        public async Task<bool> GetIsConstantWattsModeAsync() => await GetValueAsync();
        public void SetIsConstantWattsMode(bool isConstantWattsMode) => SetValue(isConstantWattsMode);

        public async Task<bool> SetIsConstantWattsModeAsync(bool isConstantWattsMode) =>
            await SetValueAsync(isConstantWattsMode);

        public IsConstantWattsModeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
