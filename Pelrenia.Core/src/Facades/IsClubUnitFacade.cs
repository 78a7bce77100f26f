/*
 * Presents the IsClubUnit value as a read-only bool; Convert admits only raw bool values, and the
 * named members forward to ReadOnlyValueFacade's change stream, last-known value and asynchronous
 * read.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.IsClubUnit)]
    public class IsClubUnitFacade : ReadOnlyValueFacade<bool>, IIsClubUnitFacade
    {
        public override FitnessValue Type => FitnessValue.IsClubUnit;

        public override bool Convert(object raw)
        {
            // No other type is coerced to a flag, so a numeric 0 or 1 raises ArgumentException.
            if (!(raw is bool))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to IsClubUnit");

            return (bool) raw;
        }

        public IObservable<FitnessValueChange<bool>> ObserveIsClubUnitChanges() => ObserveChanges();
        public bool GetMostRecentIsClubUnit() => GetMostRecentValue();
        public async Task<bool> GetIsClubUnitAsync() => await GetValueAsync();


        public IsClubUnitFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
