/*
 * Presents the idle-mode lockout flag as a readable and writable bool; Convert admits only raw
 * values that are already bool, and the named members forward to ReadWriteValueFacade's observe,
 * read and write operations.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.IdleModeLockout)]
    public class IdleModeLockoutFacade : ReadWriteValueFacade<bool>, IIdleModeLockoutFacade
    {
        public override FitnessValue Type => FitnessValue.IdleModeLockout;

        public override bool Convert(object raw)
        {
            // Only a real bool passes; numbers such as 0 or 1 are not treated as flags and raise
            // ArgumentException like any other type.
            if (!(raw is bool))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to IdleModeLockout");

            return (bool) raw;
        }

        public IObservable<FitnessValueChange<bool>> ObserveIdleModeLockoutChanges() => ObserveChanges();
        public bool GetMostRecentIdleModeLockout() => GetMostRecentValue();
        public async Task<bool> GetIdleModeLockoutAsync() => await GetValueAsync();
        public void SetIdleModeLockout(bool idleModeLockout) => SetValue(idleModeLockout);

        public async Task<bool> SetIdleModeLockoutAsync(bool idleModeLockout) =>
            await SetValueAsync(idleModeLockout);

        public IdleModeLockoutFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
