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
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to ActivationLock");

            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveActivationLockChanges() => ObserveChanges();
        public int GetMostRecentActivationLock() => GetMostRecentValue();
        public async Task<int> GetActivationLockAsync() => await GetValueAsync();
        public void SetActivationLock(int activationLock) => SetValue(activationLock);
        public async Task<bool> SetActivationLockAsync(int activationLock) => await SetValueAsync(activationLock);

        public ActivationLockFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
