/*
 * Exposes the require-start-requested flag as a readable and writable bool. Reads, writes and
 * change observation all go through the locked base methods of ReadWriteValueFacade<bool>.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.RequireStartRequested)]
    public class RequireStartRequestedFacade : ReadWriteValueFacade<bool>, IRequireStartRequestedFacade
    {
        public override FitnessValue Type => FitnessValue.RequireStartRequested;

        public override bool Convert(object raw)
        {
            // Only a boxed bool is accepted. A number such as 1 or the string "true" is rejected
            // with ArgumentException, which the base getters log and turn into false.
            if (raw is bool value) return value;
            throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to RequireStartRequested");
        }

        public IObservable<FitnessValueChange<bool>> ObserveRequireStartRequestedChanges() => ObserveChanges();

        public bool GetMostRecentRequireStartRequested() => GetMostRecentValue();

        public async Task<bool> GetRequireStartRequestedAsync() => await GetValueAsync();

        public void SetRequireStartRequested(bool requireStartRequested) => SetValue(requireStartRequested);

        /// <summary>
        /// The result is true only when the type is writable and the console reports success.
        /// </summary>
        public async Task<bool> SetRequireStartRequestedAsync(bool requireStartRequested) => await SetValueAsync(requireStartRequested);
        
        public RequireStartRequestedFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
