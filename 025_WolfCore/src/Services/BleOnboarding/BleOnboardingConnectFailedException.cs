/*
 * Exception type for onboarding connection failures, carrying only a message.
 */
using System;

namespace Wolf.Core.Services.BleOnboarding
{
    public class BleOnboardingConnectFailedException : Exception
    {
        public BleOnboardingConnectFailedException(string message)
            : base(message)
        {
        }
    }
}
