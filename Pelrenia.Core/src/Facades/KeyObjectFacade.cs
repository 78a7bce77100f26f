/*
 * Presents the key object as a read-only KeyObj that may be null; Convert passes null through,
 * checks everything else with a type test, and the named members forward to ReadOnlyValueFacade.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.KeyObject)]
    public class KeyObjectFacade : ReadOnlyValueFacade<KeyObj>, IKeyObjectFacade
    {
        public override FitnessValue Type => FitnessValue.KeyObject;

        public override KeyObj Convert(object raw)
        {
            // Null returns early because the error message below calls raw.GetType(), which would
            // fail on null; a null console value thus converts to a null KeyObj.
            if (raw == null)
                return null;

            if (!(raw is KeyObj keyObj))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to KeyObject");

            return keyObj;
        }

        public IObservable<FitnessValueChange<KeyObj>> ObserveKeyObjectChanges() => ObserveChanges();
        public KeyObj GetMostRecentKeyObj() => GetMostRecentValue();
        public async Task<KeyObj> GetKeyObjAsync() => await GetValueAsync();

        public KeyObjectFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
