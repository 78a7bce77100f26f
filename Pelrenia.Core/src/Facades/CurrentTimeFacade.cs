/*
 * Reads the console's CurrentTime value as an int and exposes its change stream under a
 * time-specific name, the one member ICurrentTimeFacade adds.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.CurrentTime)]
    public class CurrentTimeFacade : ReadOnlyValueFacade<int>, ICurrentTimeFacade
    {
        public override FitnessValue Type => FitnessValue.CurrentTime;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to CurrentTime");

            // Fractional inputs are rounded half to even: 59.5 gives 60, and 60.5 also gives 60.
            return System.Convert.ToInt32(raw);
        }

        /// <summary>
        /// Forwards to the base ObserveChanges with nothing added.
        /// </summary>
        public IObservable<FitnessValueChange<int>> ObserveCurrentTimeChanges() => ObserveChanges();

        public CurrentTimeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
