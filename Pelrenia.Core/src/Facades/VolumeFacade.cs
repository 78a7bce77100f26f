/*
 * Converts raw console readings into the integer volume and adds volume-named wrappers that
 * forward to the base facade's change stream, latest value and asynchronous set.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Volume)]
    public class VolumeFacade : ReadWriteValueFacade<int>, IVolumeFacade
    {
        public override FitnessValue Type => FitnessValue.Volume;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to Volume");

            // Convert.ToInt32 rounds fractions to the nearest even integer, so 2.5 gives 2 and 3.5
            // gives 4; numbers outside the int range throw OverflowException.
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveVolumeChanges() => ObserveChanges();
        public int GetMostRecentVolume() => GetMostRecentValue();
        public async Task<bool> SetVolumeAsync(int volume) => await SetValueAsync(volume);

        public VolumeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
