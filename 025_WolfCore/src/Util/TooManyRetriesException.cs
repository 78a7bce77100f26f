/*
 * Signals that retries ran out, wrapping the last failure as the inner exception.
 */
using System;

namespace Wolf.Core.Util{
    public class TooManyRetriesException : ApplicationException {
        public TooManyRetriesException(Exception innerException) :
            base("Function was retried too many times.", innerException) {
        }
    }
}
