/*
 * Unwraps a Result by pattern matching on its Success and Error cases.
 */
using System;
using Akavache.Sqlite3;

namespace Shire.Core.Util.Extensions
{
    public static class ResultExtensions
    {
        /// <summary>
        /// Anything that is not a Success, such as an error, yields true.
        /// </summary>
        public static bool IsTrueOrError(this Result<bool, Exception> result)
        {
            if (result is Result<bool, Exception>.Success isTrue)
                return isTrue.Value;

            return true;
        }

        /// <summary>
        /// Unlike IsTrueOrError, a non-Success result yields false.
        /// </summary>
        public static bool IsTrue(this Result<bool, Exception> result)
        {
            if (result is Result<bool, Exception>.Success isTrue)
                return isTrue.Value;

            return false;
        }

        /// <summary>
        /// Rethrows the Error's exception; a Success returns with no effect.
        /// </summary>
        public static void ThrowIfError<TSuccess>(this Result<TSuccess, Exception> result)
        {
            if (result is Result<TSuccess, Exception>.Error error)
                throw error.Value;
        }
    }
}
