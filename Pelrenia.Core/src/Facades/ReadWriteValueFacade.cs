/*
 * Adds writing to a single-value facade. Both write paths check WritableTypes on the current
 * console, then take the same semaphore the reads use, so a write never overlaps a read on the
 * same instance.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using fenreVio.Logger;

namespace Pelrenia.Core.Facades
{
    public abstract class ReadWriteValueFacade<T> : ReadOnlyValueFacade<T>
    {
        protected ReadWriteValueFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }

        public bool CanWrite()
        {
            // A missing console or missing WritableTypes list makes this false, and the refusal is
            // logged. It is public, so callers can probe before writing.
            var canWrite = FitnessConsole?.WritableTypes?.Contains(Type) ?? false;

            if (!canWrite) Log.Error(GetType().Name, "Unsupported write call to type " + Type);
            return canWrite;
        }

        protected async Task<bool> SetValueAsync(T value)
        {
            // An unsupported type returns false before the lock is touched.
            if (!CanWrite()) return false;

            try
            {
                // Obtain write lock
                await readWriteLock.WaitAsync().ConfigureAwait(false);

                // Set value
                var writeResult = await FitnessConsole.SetValueAsync(Type, value).ConfigureAwait(false);

                // Return result
                return writeResult;
            }
            catch (Exception e)
            {
                Log.Error(GetType().Name, "Exception msg: " + e.Message);
                return false;
            }
            finally
            {
                // Release write lock
                readWriteLock.Release();
            }
        }

        /// <summary>
        /// Blocking counterpart of SetValueAsync. It waits on the semaphore synchronously, and the
        /// console's outcome is not reported back; failures are only logged.
        /// </summary>
        protected void SetValue(T value)
        {
            if (!CanWrite()) return;

            try
            {
                // Obtain write lock
                readWriteLock.Wait();

                // Set value
                FitnessConsole.SetValue(Type, value);
            }
            catch (Exception e)
            {
                Log.Error(GetType().Name, "Exception msg: " + e.Message);
            }
            finally
            {
                // Release write lock
                readWriteLock.Release();
            }
        }
    }
}
