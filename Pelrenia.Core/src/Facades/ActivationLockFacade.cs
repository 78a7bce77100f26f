/*
 * Presents the console's ActivationLock value as an int through the read-write base class; the
 * single constructor argument matches what the facade factory passes when it builds the facade by
 * reflection.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.ActivationLock)]
    public class ActivationLockFacade : ReadWriteValueFacade<int>, IActivationLockFacade
    {
        public override FitnessValue Type => FitnessValue.ActivationLock;

        public override int Convert(object raw)
        {
            // raw?.GetType() keeps the message itself from throwing when raw is null.
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to ActivationLock");

            // System.Convert.ToInt32 rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return System.Convert.ToInt32(raw);
        }

        public ActivationLockFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
