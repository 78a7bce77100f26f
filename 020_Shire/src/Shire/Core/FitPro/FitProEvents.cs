/*
 * Being const, this name is copied into callers when they compile, so changing it needs them
 * rebuilt.
 */
namespace Shire.Core.FitPro
{
    public static class FitProEvents
    {
        public const string StartRequested = "Start Requested";
    }
}
