/*
 * Presents the console's gear as a readable and writable Gear value; Convert accepts either a Gear
 * or a plain number, and the named members forward to ReadWriteValueFacade.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Gear)]
    public class GearFacade : ReadWriteValueFacade<Gear>, IGearFacade
    {
        public override FitnessValue Type => FitnessValue.Gear;

        public GearFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }

        public override Gear Convert(object raw)
        {
            // A number is first wrapped in a Gear so both forms reach the single type test below;
            // a raw 3.6, if IsNumber accepts it, rounds to 4 and becomes new Gear(4).
            if (ObjectExtensions.IsNumber(raw))
                raw = new Gear(System.Convert.ToInt32(raw));

            if (!(raw is Gear gear))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to Gear");

            return gear;
        }

        public IObservable<FitnessValueChange<Gear>> ObserveGearChanges() => ObserveChanges();
        public Gear GetMostRecentGear() => GetMostRecentValue();
        public async Task<Gear> GetGearAsync() => await GetValueAsync();
        public void SetGear(Gear gear) => SetValue(gear);
        public async Task<bool> SetGearAsync(Gear gear) => await SetValueAsync(gear);
    }
}
