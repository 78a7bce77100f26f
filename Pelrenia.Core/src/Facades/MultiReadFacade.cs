/*
 * Combines several fitness values into one snapshot object of type T. Any change to one of the
 * watched values produces a new T together with the previous snapshot.
 */
using System;
using System.Reactive.Linq;
using fenreVio.Extensions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Services;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    public abstract class MultiReadFacade<T> : IMultiReadFacade where T : class, IDeepCloneable<T>
    {
        private readonly IFacadeRepository repository;

        private readonly FitnessValue[] fitnessValues;

        private readonly IFitnessConsoleManager fitnessConsoleManager;
        
        /// <summary>
        /// This is one field per instance, shared by every subscription to ObserveChanges and
        /// visible to subclasses. It is null until the first change arrives.
        /// </summary>
        protected T old;

        protected abstract T Convert(IReadOnlyValueFacade facade, AnyFitnessValueChange change);

        protected MultiReadFacade(IFacadeRepository repository, IFitnessConsoleManager fitnessConsoleManager)
        {
            this.repository = repository;
            this.fitnessConsoleManager = fitnessConsoleManager;
            fitnessValues = typeof(T).GetFitnessValuesForPropertyAttributes();
        }

        public virtual IObservable<FitnessValueChange<T>> ObserveChanges() =>
            fitnessConsoleManager.ObserveValues(fitnessValues).Select(x =>
            {
                // The facade for the specific value that changed is looked up per event, so
                // Convert can reuse that facade's own conversion.
                var facade = repository.GetFacade(x.Type);
                var currentConverted = Convert(facade, x);
                try
                {
                    return new FitnessValueChange<T>(x.Type, old, currentConverted);
                }
                finally
                {
                    // This runs after the change object is built, so that change still carries the
                    // previous snapshot. A deep clone is stored so later mutation of the emitted
                    // current object cannot alter it.
                    old = currentConverted.DeepClone();
                }
            });
    }
}
