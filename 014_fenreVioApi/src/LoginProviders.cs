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
        INVALID_URL,
        CANNOT_GET_NETWORKINFO,
        USER_HAS_TOO_MANY_ATTEMPTS,
        INVALID_USERNAME,
        FacebookError,
        fenreVioLoginError,
        ServerError,
        InvalidEmail,
        InvalidName,
        AuthenticationFailure,
        InternetConnectionLost,
        SignInTimeout,
        UnknownError,
        NoInternet,
        Timeout,
        OtherError,
        Other,
        AuthenticationTimedOut,
        UsernameAlreadyExists,
        UsernameNotFound,
        InvalidUserNameOrPassword,
        AccountCreationFailed,
        ServerSideFailure,
        /// <summary>Another version's name of Success (the sign-in page's login checks it); last, so the
        /// members before keep their values.</summary>
        Ok = Success,
        /// <summary>The other versions' names of the sign-in service's results (the built-in's login screen, the
        /// account switch's password check, the club login dialog each check their own names), kept at the end so
        /// the members before keep their values.</summary>
        SUCCESS = Success,
        AuthenticationSuccess = Success,
        ALREADY_LOGGED_IN = AlreadyLoggedIn,
        INVALID_AUTHTOKEN = InvalidToken,
        AuthenticationFailureGrantAccess = InvalidToken,
        INVALID_CREDENTIALS = InvalidPassword,
        WrongCredentials = InvalidPassword,
        InvalidLogin = InvalidPassword,
        InvalidSubscriptionType = SubscriptionTypeNotSupported,
        ERROR_CONNECTING_TO_FENREVIO = UnknownFailure,
        /// <summary>The names the join's, the e-mail check's, the Facebook login's and the token login's screens read
        /// for what their services set under another name; at the end, so the members before keep their values.</summary>
        Unknown = UnknownError,
        CreateAccountFailure = AccountCreationFailed,
        NetworkError = NoInternet,
        FACEBOOK_USER_DOES_NOT_EXIST = NeedsThirdPartyAssociation,
        FACEBOOK_CONNECTION_ERROR = ServerSideFailure,
        DeviceTypeNotAuthorized = SubscriptionTypeNotSupported
    }
}
