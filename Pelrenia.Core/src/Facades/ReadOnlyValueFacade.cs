/*
 * Base for single-value facades. A facade maps one FitnessValue type to a typed T, fetching and
 * observing it through whichever console the manager currently holds. All reads on one instance,
 * and the writes added by ReadWriteValueFacade, share one semaphore. Failures are logged and
 * turned into default(T), never thrown to callers of the getters.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using fenreVio.Logger;

namespace Pelrenia.Core.Facades
{
    public abstract class ReadOnlyValueFacade<T> : IReadOnlyValueFacade<T>
    {
        protected readonly IFitnessConsoleManager fitnessConsoleManager;

        public abstract FitnessValue Type { get; }
        public abstract T Convert(object raw);

        /// <summary>
        /// The console is resolved through the manager on every access, so a console switch takes
        /// effect on the next call.
        /// </summary>
        protected virtual IFitnessConsole FitnessConsole => fitnessConsoleManager.CurrentConsole;

        /// <summary>
        /// It has a count of one, so at most one read or write per facade instance talks to the
        /// console at a time.
        /// </summary>
        protected readonly SemaphoreSlim readWriteLock = new SemaphoreSlim(1, 1);

        protected ReadOnlyValueFacade(IFitnessConsoleManager fitnessConsoleManager)
        {
            this.fitnessConsoleManager = fitnessConsoleManager;
        }

        /// <summary>
        /// The lock is held only while the query is built. Values flowing later are converted
        /// outside it, and a Convert exception there ends the stream with OnError.
        /// </summary>
        public IObservable<FitnessValueChange<T>> ObserveChanges()
        {
            try
            {
                readWriteLock.Wait();

                return from x in fitnessConsoleManager.ObserveValue(Type)
                    select new FitnessValueChange<T>(Type, Convert(x.Old), Convert(x.Current));
            }
            finally
            {
                readWriteLock.Release();
            }
        }
        
        public async Task<T> GetValueAsync()
        {
            // An unsupported type returns default(T) without locking. Callers get 0 or false, the
            // same as a failed read.
            if (!CanRead()) return default(T);

            try
            {
                // Obtain read lock
                await readWriteLock.WaitAsync();

                var value = (await FitnessConsole.GetValueAsync(Type));
                return Convert(value);
            }
            catch (Exception e)
            {
                Log.Error(GetType().Name, "Exception msg: " + e.Message);
                // Exceptions from the console or from Convert are swallowed here, so an int facade
                // returns 0 rather than throwing.
                return default(T);
            }
            finally
            {
                // Release read lock
                readWriteLock.Release();
            }
        }
        
        public T GetMostRecentValue()
        {
            if (!CanRead()) return default(T);

            try
            {
                // Obtain read lock
                readWriteLock.Wait();

                var value = FitnessConsole.GetMostRecentValue(Type);
                return Convert(value);
            }
            catch (Exception e)
            {
                Log.Error(GetType().Name, "Exception msg: " + e.Message);
                return default(T);
            }
            finally
            {
                // Release read lock
                readWriteLock.Release();
            }
        }

        private bool CanRead()
        {
            // A null console or a null ReadableTypes list counts as not readable, via the ??
            // false.
            var canRead = FitnessConsole?.ReadableTypes?.Contains(Type) ?? false;

            if (!canRead) Log.Error(GetType().Name, "Unsupported read call to type " + Type);
            return canRead;
        }
    }
}
