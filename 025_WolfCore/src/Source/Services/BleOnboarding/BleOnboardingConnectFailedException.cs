/*
 * Exception raised when onboarding cannot connect to a console device.
 */
using System;

namespace Wolf.Core.Source.Services.BleOnboarding
{
    public class BleOnboardingConnectFailedException : Exception
    {
        public BleOnboardingConnectFailedException(string message) : base(message)
        { }
    }
}
