// Stand-in for MvvmCross 5.x MvvmCross.Platform.Core.MvxDisposableExtensions: dispose an object if it is disposable.
using System;

namespace MvvmCross.Platform.Core
{
    public static class MvxDisposableExtensions
    {
        public static void DisposeIfDisposable(this object thing)
        {
            (thing as IDisposable)?.Dispose();
        }
    }
}
