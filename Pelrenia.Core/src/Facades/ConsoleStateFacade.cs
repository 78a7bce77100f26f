/*
 * Carries the console's WorkoutMode value as a ConsoleState, and unlike the numeric facades here
 * its Convert accepts only that type; observing, reading the latest state and setting it are
 * forwarded to the read-write base.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.WorkoutMode)]
    public class ConsoleStateFacade : ReadWriteValueFacade<ConsoleState>, IConsoleStateFacade
    {
        public override FitnessValue Type => FitnessValue.WorkoutMode;

        public override ConsoleState Convert(object raw)
        {
            // Only a value already typed as ConsoleState passes; a plain number, even one matching
            // an enum member, is rejected, and null fails the is test as well.
            if (!(raw is ConsoleState))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to ConsoleState");

            return (ConsoleState) raw;
        }

        public IObservable<FitnessValueChange<ConsoleState>> ObserveConsoleStateChanges() => ObserveChanges();
        public ConsoleState GetMostRecentConsoleState() => GetMostRecentValue();
        /// <summary>
        /// The bool awaited from the base SetValueAsync is returned unchanged.
        /// </summary>
        public async Task<bool> SetConsoleStateAsync(ConsoleState consoleState) => await SetValueAsync(consoleState);

        public ConsoleStateFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
