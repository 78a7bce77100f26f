/*
 * Presents the IsReadyToDisconnect value as a read-only bool; Convert admits only raw bool values,
 * and the named members forward to ReadOnlyValueFacade's observe and read operations.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.IsReadyToDisconnect)]
    public class IsReadyToDisconnectFacade : ReadOnlyValueFacade<bool>, IIsReadyToDisconnectFacade
    {
        public override FitnessValue Type => FitnessValue.IsReadyToDisconnect;

        public override bool Convert(object raw)
        {
            // Any non-bool raw value, numbers included, raises ArgumentException; there is no
            // setter because the base is read-only.
            if (!(raw is bool))
                throw new ArgumentException(
                    $"Cannot convert value {raw} with type {raw.GetType()} to IsReadyToDisconnect");

            return (bool) raw;
        }

        public IObservable<FitnessValueChange<bool>> ObserveIsReadyToDisconnectChanges() => ObserveChanges();
        public bool GetMostRecentIsReadyToDisconnect() => GetMostRecentValue();
        public async Task<bool> GetIsReadyToDisconnectAsync() => await GetValueAsync();

        public IsReadyToDisconnectFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
