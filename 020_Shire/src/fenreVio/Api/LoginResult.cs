/*
 * Lists login outcomes: success, provider failures, credential errors, connectivity errors and
 * availability checks.
 */
namespace fenreVio.Api
{
	public enum LoginResult
	{
		Success,
		UnknownFailure,
		GoogleFailure,
		FacebookFailure,
		NeedsThirdPartyAssociation,
		EmailInUse,
		InvalidToken,
		AlreadyLoggedIn,
		NoInternetConnection,
		TimeOut,
		InvalidPassword,
		InvalidUsername,
		UnableToCreateUser,
		UserNotAuthenticated,
		EmailAvailable,
		UsernameInUse,
		UsernameAvailable,
		SubscriptionTypeNotSupported,
	}
}
