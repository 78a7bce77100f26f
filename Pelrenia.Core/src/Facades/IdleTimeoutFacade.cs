/*
 * Presents the idle timeout as a readable and writable integer, with Convert narrowing numeric raw
 * values to int and the named members forwarding to ReadWriteValueFacade.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.IdleTimeout)]
    public class IdleTimeoutFacade : ReadWriteValueFacade<int>, IIdleTimeoutFacade
    {
        public override FitnessValue Type => FitnessValue.IdleTimeout;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to IdleTimeout");

            // Convert.ToInt32 rounds a fractional value to the nearest integer, ties to even (30.5
            // gives 30, 31.5 gives 32), and throws OverflowException when the value is outside the
            // int range.
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveIdleTimeoutChanges() => ObserveChanges();
        public int GetMostRecentIdleTimeout() => GetMostRecentValue();
        public async Task<int> GetIdleTimeoutAsync() => await GetValueAsync();
        public void SetIdleTimeout(int idleTimeout) => SetValue(idleTimeout);
        public async Task<bool> SetIdleTimeoutAsync(int idleTimeout) => await SetValueAsync(idleTimeout);

        public IdleTimeoutFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
