/*
 * The outcome of a connect attempt; TimeoutError and Timeout are separate values, not aliases.
 */
namespace Shire.Core.Wifi
{
    public enum WifiConnectionResults
    {
        AuthenticationError,
        NetworkNotFoundError,
        Success,
        TimeoutError,
        UnknownError,
        InvalidSelection,
        Timeout
    }
}
