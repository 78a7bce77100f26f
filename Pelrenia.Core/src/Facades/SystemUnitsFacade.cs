/*
 * Exposes the system units setting as a readable and writable bool. Its accessors forward straight
 * to the base class read, write and observe methods.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.SystemUnits)]
    public class SystemUnitsFacade : ReadWriteValueFacade<bool>, ISystemUnitsFacade
    {
        public override FitnessValue Type => FitnessValue.SystemUnits;

        public override bool Convert(object raw)
        {
            // Only a boxed bool converts; anything else throws ArgumentException.
            if (raw is bool value) return value;
            throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to SystemUnits");
        }

        public IObservable<FitnessValueChange<bool>> ObserveSystemUnitsChanges() => ObserveChanges();

        public bool GetMostRecentSystemUnits() => GetMostRecentValue();

        public async Task<bool> GetSystemUnitsAsync() => await GetValueAsync();

        public void SetSystemUnits(bool systemUnits) => SetValue(systemUnits);

        /// <summary>
        /// The result is false if the type is not writable, if the console throws, or if the
        /// console itself reports failure.
        /// </summary>
        public async Task<bool> SetSystemUnitsAsync(bool systemUnits) => await SetValueAsync(systemUnits);

        public SystemUnitsFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
