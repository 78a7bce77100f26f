namespace fenreVio.Api
{
    /// <summary>
    /// Provider to authenticate with for login calls including username/password
    /// </summary>
    public enum LoginProvider
    {
        /// <summary>
        /// Member names are lowercase, so any string form of a provider is lowercase too.
        /// </summary>
        fenrevio,
        google,
        facebook
    }
    /// <summary>
    /// Outcome of every login and account check; the Available values describe success for
    /// availability checks, not failures.
    /// </summary>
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
        SubscriptionTypeNotSupported
    }
}
