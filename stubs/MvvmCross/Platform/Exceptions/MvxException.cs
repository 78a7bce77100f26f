// Stand-in for MvvmCross 5.x MvvmCross.Platform.Exceptions (MvxException, MvxIoCResolveException).
using System;

namespace MvvmCross.Platform.Exceptions
{
    public class MvxException : Exception
    {
        /// <summary>
        /// MvvmCross always formats the message, while here it is kept unformatted when there are
        /// no args.
        /// </summary>
        public MvxException(string message, params object[] args)
            : base(args == null || args.Length == 0 ? message : string.Format(message, args))
        {
        }

        public MvxException(Exception innerException, string message, params object[] args)
            : base(args == null || args.Length == 0 ? message : string.Format(message, args), innerException)
        {
        }
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message, params object[] args) : base(message, args)
        {
        }

        public MvxIoCResolveException(Exception innerException, string message, params object[] args)
            : base(innerException, message, args)
        {
        }
    }
}
