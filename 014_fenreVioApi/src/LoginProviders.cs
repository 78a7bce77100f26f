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
        facebook,
        Facebook,
        Google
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
        SubscriptionTypeNotSupported,
        SUCCESS,
        INVALID_URL,
        ERROR_CONNECTING_TO_FENREVIO,
        FACEBOOK_CONNECTION_ERROR,
        FACEBOOK_USER_DOES_NOT_EXIST,
        INVALID_AUTHTOKEN,
        ALREADY_LOGGED_IN,
        CANNOT_GET_NETWORKINFO,
        USER_HAS_TOO_MANY_ATTEMPTS,
        INVALID_USERNAME,
        INVALID_CREDENTIALS,
        Unknown,
        FacebookError,
        fenreVioLoginError,
        CreateAccountFailure,
        NetworkError,
        ServerError,
        InvalidEmail,
        InvalidName,
        AuthenticationFailure,
        InternetConnectionLost,
        SignInTimeout,
        AuthenticationSuccess,
        AuthenticationFailureGrantAccess,
        InvalidLogin,
        InvalidSubscriptionType,
        UnknownError,
        NoInternet,
        Timeout,
        OtherError,
        Other,
        DeviceTypeNotAuthorized,
        WrongCredentials,
        AuthenticationTimedOut,
        EmailNotRegistered,
        UsernameAlreadyExists,
        UsernameNotFound,
        InvalidUserNameOrPassword,
        AccountCreationFailed,
        ServerSideFailure,
        /// <summary>Another version's name of Success (the sign-in page's login checks it); last, so the
        /// members before keep their values.</summary>
        Ok = Success
    }
}
