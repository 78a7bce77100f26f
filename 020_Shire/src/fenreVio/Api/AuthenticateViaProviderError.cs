/*
 * Holds an error code and message as plain settable properties, with no logic of its own.
 */
namespace fenreVio.Api
{
    #region Errors

    internal class AuthenticateViaProviderError
    {
        #region Properties

        public string Code { get; set; }

        public string Message { get; set; }

        #endregion
    }

    #endregion
}
