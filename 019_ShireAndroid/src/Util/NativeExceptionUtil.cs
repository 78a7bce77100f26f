/*
 * Checks whether a Java exception's cause chain holds an exception of the requested type.
 */
namespace Shire.Android.Util
{
    using System;

    public class NativeExceptionUtil : Core.Util.Extensions.ExceptionExtensions.INativeExceptionUtil
    {
        public bool NativeRelatesTo<TException>(Exception ex) where TException : Exception
        {
            // The exception itself is not tested; the walk starts at its cause, and a non-Java
            // exception gives false.
            Java.Lang.Throwable nativeException = (ex as Java.Lang.Throwable)?.Cause;

            while (nativeException != null)
            {
                if (nativeException is TException)
                {
                    return true;
                }

                nativeException = nativeException?.Cause;
            }

            return false;
        }
    }
}
