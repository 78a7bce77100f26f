/*
 * Exception type for connectivity failures, with an optional message and an optional wrapped inner
 * exception.
 */
using System;

namespace fenreVio.Api.Support
{
   public class ConnectivityException : Exception
   {
      public ConnectivityException(string msg = null)
        : base(msg)
      {
      }

      public ConnectivityException(string msg, Exception innerException)
        : base(msg, innerException)
      {
      }
   }
}
