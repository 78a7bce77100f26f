using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Wolf.Core.Webview;

namespace Wolf.Core.Services.WebView
{
    public class WebViewUserInfoProvider : IWebViewUserInfoProvider, IWebViewDataProvider
    {
        public const string SchemeString = "userinfo";

        /// <summary>
        /// Each key constant below appears both in GetAllSupportedKeys and as a case in GetData,
        /// and all 37 listed keys have a case. A new key needs an entry in both places.
        /// </summary>
        public const string IsLoggedInKeyString = "is-logged-in";
    	public const string UserIdKeyString = "user-id";
    	public const string UserMembershipTypeKeyString = "user-membership-type";
        public const string IsVelleNiaUserKeyString = "is-vellenia-user";
    	public const string UnitPreferenceKeyString = "unit-preference";
    	public const string IsPausedKeyString = "is-paused";
        public const string IsSecondaryKeyString = "is-secondary";
    	public const string FacebookKeyString = "facebook";
    	public const string GoogleKeyString = "google";
        public const string OrganizationCodeKeyString = "organization-code";
        public const string PreferredWorkoutLengthMaxKeyString = "preferred-workout-length-max";
        public const string PreferredWorkoutLengthMinKeyString = "preferred-workout-length-min";
        public const string OnMissedWorkoutKeyString = "on-missed-workout";
    	public const string WeightGoalEndKeyString = "weight-goal-end";
    	public const string WeightGoalStartKeyString = "weight-goal-start";
        public const string TargetWeightChangeKeyString = "target-weight-change";
        public const string GoalWeightKeyString = "goal-weight";
    	public const string WeightKeyString = "weight";
    	public const string HeightKeyString = "height";
    	public const string GenderKeyString = "gender";
    	public const string ActivityLevelKeyString = "activity-level";
		public const string IsPrivateKeyString = "is-private";
		public const string IsPremiumKeyString = "is-premium";
		public const string UnitsKeyString = "units";
		public const string TimezoneKeyString = "timezone";
		public const string LocaleKeyString = "locale";
    	public const string LocationKeyString = "location";
    	public const string CountryKeyString = "country";
    	public const string BioKeyString = "bio";
        public const string InterestKeyString = "interest";
        public const string ImageUrlKeyString = "image-url";
        public const string EmailKeyString = "email";
        public const string LastNameKeyString = "last-name";
        public const string FirstNameKeyString = "first-name";
        public const string FullNameKeyString = "full-name";
    	public const string UsernameKeyString = "username";
    	public const string IsMetricKeyString = "is-metric";

        /// <summary>
        /// The current user is read from this service on every request and nothing is cached in
        /// this class, so a sign-in or sign-out between calls affects the very next request.
        /// </summary>
        readonly IFenrevioApiService fenrevioApiService;
        /// <summary>
        /// The resolver is used only by unit-preference and is-metric, the two keys whose answers
        /// are awaited.
        /// </summary>
        readonly IPreferenceResolver preferenceResolver;

        public WebViewUserInfoProvider(IFenrevioApiService fenrevioApiService, IPreferenceResolver preferenceResolver)
        {
        	this.fenrevioApiService = fenrevioApiService;
        	this.preferenceResolver = preferenceResolver;
        }

        /// <summary>
        /// Scheme is implemented directly rather than as an override because this class does not
        /// derive from the base provider.
        /// </summary>
        public string Scheme => SchemeString;

        /// <summary>
        /// The order of this array has no effect on lookup, which goes by the switch in GetData.
        /// </summary>
        public string[] GetAllSupportedKeys()
        {
            return
                new []
                {
                    // General
                    IsLoggedInKeyString,
                    UserIdKeyString,
                    UserMembershipTypeKeyString,
                    IsVelleNiaUserKeyString,
                    UnitPreferenceKeyString,
                    IsPausedKeyString, 
                    IsSecondaryKeyString,
                    FacebookKeyString,
                    GoogleKeyString,
                    OrganizationCodeKeyString,
                    PreferredWorkoutLengthMaxKeyString,
                    PreferredWorkoutLengthMinKeyString,
                    OnMissedWorkoutKeyString,
                    WeightGoalEndKeyString,
                    WeightGoalStartKeyString,
                    TargetWeightChangeKeyString,
                    GoalWeightKeyString,
                    WeightKeyString,
                    HeightKeyString,
                    GenderKeyString,
                    ActivityLevelKeyString,
                    IsPrivateKeyString,
                    IsPremiumKeyString,
                    UnitsKeyString,
                    TimezoneKeyString,
                    LocaleKeyString,
                    LocationKeyString,
                    CountryKeyString,
                    BioKeyString,
                    InterestKeyString,
                    ImageUrlKeyString,
                    EmailKeyString,
                    LastNameKeyString,
                    FirstNameKeyString,
                    FullNameKeyString,
                    UsernameKeyString,
                    IsMetricKeyString,
                };
        }

        /// <summary>
        /// Only the two unit keys actually await. Every other key completes synchronously, and any
        /// exception, including an unsupported key, reaches the caller through the returned task.
        /// </summary>
        async Task<string> IWebViewDataProvider.GetData(Uri uri)
        {
            // When signed out, only is-logged-in is answered, with the false flag value. Every
            // other key, listed or not, throws KeyNotSupportedException.
            if (fenrevioApiService.CurrentlyAuthenticatedUser == null)
            {
                if (uri.Host == IsLoggedInKeyString)
                {
                    return WebviewParamValues.WebviewParamValue(false);
                }
                throw new KeyNotSupportedException();
            }
            
            // The current user is read once, so every case below works on this same user object.
            var user = fenrevioApiService.CurrentlyAuthenticatedUser;

            switch (uri.Host)
            {
                case UsernameKeyString:
                    // Text fields are returned as the user object holds them, with no formatting
                    // or null substitution.
                    return user.Username;
                case FullNameKeyString:
                    return user.FullName;
                case FirstNameKeyString:
                    return user.Firstname;
                case LastNameKeyString:
                    return user.Lastname;
                case EmailKeyString:
                    return user.Email;
                case ImageUrlKeyString:
                    return user.ImageUrl;
                case InterestKeyString:
                    return user.Interest;
                case BioKeyString:
                    return user.Bio;
                case CountryKeyString:
                    return user.Country;
                case LocationKeyString:
                    return user.Location;
                case LocaleKeyString:
                    return user.Locale;
                case TimezoneKeyString:
                    return user.Timezone;
                case UnitsKeyString:
                    return user.Units;
                case IsPremiumKeyString:
                    // Boolean flags go through WebviewParamValue so they share one textual form,
                    // including with the signed-out is-logged-in answer.
                    return WebviewParamValues.WebviewParamValue(user.Premium);
                case IsPrivateKeyString:
                    return WebviewParamValues.WebviewParamValue(user.Private);
                case ActivityLevelKeyString:
                    return user.ActivityLevel;
                case GenderKeyString:
                    return user.Gender;
                case HeightKeyString:
                    // Height and weight use their type's default ToString, so no rounding or unit
                    // conversion happens here.
                    return user.Height.ToString();
                case WeightKeyString:
                    return user.Weight.ToString();
                case GoalWeightKeyString:
                    // Optional values use ?.ToString(), so an absent goal weight yields null
                    // rather than an empty string; the three cases below follow the same rule.
                    return user.GoalWeight?.ToString();
                case TargetWeightChangeKeyString:
                    return user.TargetWeightChange?.ToString();
                case WeightGoalStartKeyString:
                    return user.WeightGoalStart?.ToString();
                case WeightGoalEndKeyString:
                    return user.WeightGoalEnd?.ToString();
                case OnMissedWorkoutKeyString:
                    return user.OnMissedWorkout;
                case PreferredWorkoutLengthMinKeyString:
                    return user.PreferredWorkoutLenghMin?.ToString();
                case PreferredWorkoutLengthMaxKeyString:
                    return user.PreferredWorkoutLenghMax?.ToString();
                case OrganizationCodeKeyString:
                    return user.OrganizationCode;
                case GoogleKeyString:
                    return user.Google;
                case FacebookKeyString:
                    return user.Facebook;
                case IsSecondaryKeyString:
                    // This is the same flag formatting as the premium and private keys above.
                    return WebviewParamValues.WebviewParamValue(user.IsSecondary);
                case IsLoggedInKeyString:
                    // This is always true here, because the signed-out case returned earlier.
                    return WebviewParamValues.WebviewParamValue(user != null);
                case UserIdKeyString:
                    return user.Id;
                case UserMembershipTypeKeyString:
                    return user.SubscriptionType.ToString();
                case IsVelleNiaUserKeyString:
                    return WebviewParamValues.WebviewParamValue(user.IsVelleNiaUser);
                case UnitPreferenceKeyString:
                    // Both unit keys call the resolver with the same arguments. This key answers
                    // with the words "metric" or "standard", while is-metric uses the flag form.
                    return await preferenceResolver.GetIsMetric(user, false) ? "metric" : "standard";
                case IsPausedKeyString:
                    return WebviewParamValues.WebviewParamValue(user.IsPaused);
                case IsMetricKeyString:
                    var isMetric = await preferenceResolver.GetIsMetric(user, false);
                    return WebviewParamValues.WebviewParamValue(isMetric);

                default:
                    // No listed key reaches this branch; it handles any host missing from
                    // GetAllSupportedKeys.
                    throw new KeyNotSupportedException();
            }
        }
    }
}
