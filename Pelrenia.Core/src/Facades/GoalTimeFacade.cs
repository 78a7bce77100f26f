/*
 * Presents the goal time as a readable and writable integer: Convert narrows numeric raw values to
 * int, and the named members forward to ReadWriteValueFacade, where SetGoalTime returns nothing
 * and SetGoalTimeAsync yields the base's bool result.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.GoalTime)]
    public class GoalTimeFacade : ReadWriteValueFacade<int>, IGoalTimeFacade
    {
        public override FitnessValue Type => FitnessValue.GoalTime;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to GoalTime");

            // A fractional value is rounded with ties to even, so 90.5 becomes 90, and one outside
            // the int range throws OverflowException.
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveGoalTimeChanges() => ObserveChanges();
        public int GetMostRecentGoalTime() => GetMostRecentValue();
        public async Task<int> GetGoalTimeAsync() => await GetValueAsync();
        public void SetGoalTime(int goalTime) => SetValue(goalTime);
        public async Task<bool> SetGoalTimeAsync(int goalTime) => await SetValueAsync(goalTime);

        public GoalTimeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
