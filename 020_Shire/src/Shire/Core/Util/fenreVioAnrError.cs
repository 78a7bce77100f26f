/*
 * Exception whose StackTrace reports a string supplied through SetStackTrace, not the runtime
 * trace; it is null until set.
 */
using System;

namespace Shire.Core.Util
{
    public class fenreVioAnrError : Exception
    {
        private string _stackTrace;

        public override string StackTrace => this._stackTrace;

        public fenreVioAnrError(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public void SetStackTrace(string st)
        {
            this._stackTrace = st;
        }
    }
}
