/*
 * Presents the console's CoolDownTimeout value as an int through the read-write base; the class
 * adds only the value tag and the conversion.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.CoolDownTimeout)]
    public class CoolDownTimeoutFacade : ReadWriteValueFacade<int>, ICoolDownTimeoutFacade
    {
        public override FitnessValue Type => FitnessValue.CoolDownTimeout;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to CoolDownTimeout");

            // A number beyond the int range, such as 3e10, makes ToInt32 throw OverflowException
            // rather than the ArgumentException above.
            return System.Convert.ToInt32(raw);
        }

        public CoolDownTimeoutFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
