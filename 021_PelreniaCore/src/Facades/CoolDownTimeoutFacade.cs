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

            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveCoolDownTimeoutChanges() => ObserveChanges();
        public int GetMostRecentCoolDownTimeout() => GetMostRecentValue();
        public async Task<int> GetCoolDownTimeoutAsync() => await GetValueAsync();
        public void SetCoolDownTimeout(int coolDownTimeout) => SetValue(coolDownTimeout);
        public async Task<bool> SetCoolDownTimeoutAsync(int coolDownTimeout) => await SetValueAsync(coolDownTimeout);

        public CoolDownTimeoutFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
