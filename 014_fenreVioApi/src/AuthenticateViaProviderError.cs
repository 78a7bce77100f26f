/*
 * Plain data holder pairing a string code with a message, containing no logic.
 */
namespace fenreVio.Api
{
    class AuthenticateViaProviderError
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }
}
