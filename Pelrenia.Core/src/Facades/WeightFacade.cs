/*
 * Converts raw console readings into weight as a double, so fractions survive, and adds
 * asynchronous get and set wrappers under weight names.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Weight)]
    public class WeightFacade : ReadWriteValueFacade<double>, IWeightFacade
    {
        public override FitnessValue Type => FitnessValue.Weight;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to Weight");

            return System.Convert.ToDouble(raw);
        }

        /// <summary>
        /// Reads through GetValueAsync, not GetMostRecentValue as the volume facade does.
        /// </summary>
        public async Task<double> GetWeightAsync() => await GetValueAsync();
        public async Task<bool> SetWeightAsync(double weight) => await SetValueAsync(weight);

        public WeightFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
