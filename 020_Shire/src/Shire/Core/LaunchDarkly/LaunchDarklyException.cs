/*
 * Exception for LaunchDarkly errors that carries only a message.
 */
using System;

namespace Shire.Core.LaunchDarkly
{
    [Serializable]
    public sealed class LaunchDarklyException : Exception
    {
        public LaunchDarklyException(string message) : base(message) { }
    }
}
