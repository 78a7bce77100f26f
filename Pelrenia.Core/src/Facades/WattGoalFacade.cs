/*
 * Converts raw console readings into the integer watt goal and exposes a change stream and a
 * setter under watt-goal names.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.WattGoal)]
    public class WattGoalFacade : ReadWriteValueFacade<int>, IWattGoalFacade
    {
        public override FitnessValue Type => FitnessValue.WattGoal;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to WattGoal");

            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveWattGoalChanges() => ObserveChanges();
        /// <summary>
        /// Goes through the synchronous SetValue, so the caller gets no success result, unlike the
        /// async setters of the volume and weight facades.
        /// </summary>
        public void SetWattGoal(int wattGoal) => SetValue(wattGoal);

        public WattGoalFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
