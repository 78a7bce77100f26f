/*
 * Converts raw console readings into the integer warm-up timeout; unlike the volume facade it adds
 * no named wrappers, so callers use the base facade's members.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.WarmupTimeout)]
    public class WarmupTimeoutFacade : ReadWriteValueFacade<int>, IWarmupTimeoutFacade
    {
        public override FitnessValue Type => FitnessValue.WarmupTimeout;

        public override int Convert(object raw)
        {
            // A rejected value throws ArgumentException; a null raw shows up as empty text in the
            // message.
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to WarmupTimeout");

            return System.Convert.ToInt32(raw);
        }

        public WarmupTimeoutFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
