/*
 * Shared Polly policy that retries async work after `System.Net.WebException`, with exponentially
 * growing delays.
 */
using System;
using Polly;

namespace fenreVio.Api.Support
{
   public class DefaultPolicies
   {
      public DefaultPolicies()
      {

      }

      /// <summary>
      /// Allows three retries after the first attempt, waiting 2^attempt seconds: 2, 4, then 8. Any
      /// other exception type passes straight through.
      /// </summary>
      public static AsyncPolicy DefaultPolicy = Polly.Policy
          .Handle<System.Net.WebException>()
          .WaitAndRetryAsync(3, retryAttempt =>
              TimeSpan.FromSeconds(Math.Pow(2, retryAttempt))
          );
   }
}
