using System;
using Shire.Core.Util.Extensions;

namespace Shire.Core.Util
{
    /// <summary>
    /// Data Object to pass back to subscribers, implements IDisposable for convenient dispose, executes an action
    /// to unsubscribe when disposed
    /// </summary>
    public class DisposeActionSubscription : IDisposable
    {
        private bool disposed;
        private Action disposeAction;

        public DisposeActionSubscription(Action disposeAction)
        {
            disposeAction.ThrowIfNull(nameof(disposeAction));

            this.disposeAction = disposeAction;
        }

        /// <summary>
        /// The action runs at most once, and any later call returns early. The reference is dropped
        /// whether or not the action ran.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                disposeAction();
            }

            disposeAction = null;

            disposed = true;
        }

        /// <summary>
        /// There is no finalizer, so disposing is always true on this path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
