using System;

namespace Shire.Core.Util.Extensions
{
    /// <summary> Extensions for exceptions. </summary>
    public static class ExceptionExtensions
    {
        /// <summary> Determines if the exception or any inner exception relates to the given exception. </summary>
        /// <param name="ex"> Exception. </param>
        /// <returns> True if the exception relates to given exception, False otherwise. </returns>
        public static bool RelatesTo<TException>(this Exception ex)
            where TException : Exception
        {
            if (ex is TException)
            {
                return true;
            }

            // Follows only the InnerException chain. For an AggregateException that means only its
            // first inner exception is checked.
            Exception current = ex?.InnerException;
            while (current != null)
            {
                if (current is TException)
                {
                    return true;
                }
                current = current?.InnerException;
            }


            // The platform check runs only when nothing in the managed chain matched, and only if
            // an INativeExceptionUtil is registered with Mvx.
            if (MvvmCross.Platform.Mvx.TryResolve(out INativeExceptionUtil exceptionUtil))
            {
                return exceptionUtil.NativeRelatesTo<TException>(ex);
            }

            return false;
        }

        /// <summary> True if the message of the exception or of any inner exception contains the text. </summary>
        public static bool AnyMessageContains(this Exception ex, string value, StringComparison comparison)
        {
            for (Exception current = ex; current != null; current = current.InnerException)
                if (current.Message != null && current.Message.IndexOf(value, comparison) >= 0)
                    return true;
            return false;
        }

        /// <summary> Native platform exception utility methods. </summary>
        public interface INativeExceptionUtil
        {
            /// <summary> Determines if the exception or any inner exception relates to the given native OR custom exception. </summary>
            /// <param name="ex"> Exception. </param>
            /// <returns> True if the exception relates to given exception, False otherwise. </returns>
            bool NativeRelatesTo<TException>(Exception ex) where TException : Exception;
        }
    }
}
