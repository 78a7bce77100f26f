using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Net.Http;

using Akavache;

using fenreVio.Api.Support;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using fenreVio.Logger;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Polly;

using Splat;

using Shire.Core;

namespace fenreVio.Api.DataObjects
{
	public class User : WebDataObject, IDeepCloneable<User>
	{
		#region Constants
		public const double DefaultWeightKgs  = 83.91;
		public const double DefaultHeightMeters = 1.778;

		const string DefaultMaleAvatar   = "71c982465d-male.jpg";
		const string DefaultFemaleAvatar = "865ed62ecb-female.jpg";
		
		// constants that must be kept in sync with eponymous values in the server api.
		public const int MinimumUsernameLength = 4;
		public const int MinimumPasswordLength = 8;
		#endregion

		#region Enums
		[JsonConverter(typeof(StringEnumConverter))]
		public enum SubscriptionTypes {
			[EnumMember(Value = "free")]
			Free,
			[EnumMember(Value = "premium")]
			Premium,
			[EnumMember(Value = "coach-plus")]
			CoachPlus,
			[EnumMember(Value = "premium-non-equipment")]
			PremiumNonEquipment,
			Trial
		}

		public enum InterestType {
			[EnumMember(Value = "weightloss")]
			WeightLoss,
			[EnumMember(Value = "generalfitness")]
			GeneralFitness,
			[EnumMember(Value = "performancetraining")]
			PerformanceTraining,
			[EnumMember(Value = "none")]
			None
		}

		public enum ActivityLevelType {
			[EnumMember(Value = "low")]
			Low,
			[EnumMember(Value = "moderate")]
			Moderate,
			[EnumMember(Value = "high")]
			High,
			[EnumMember(Value = "veryhigh")]
			VeryHigh
		}
		#endregion

		#region Fields
		static readonly string[] EmployeeEmailDomains = { "@company.example", "@parentcompany.example" };
		#endregion

		#region Properties
		public string Id { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public string Firstname { get; set; }

		public string Lastname { get; set; }

		public string Email { get; set; }

		public string ImageUrl { get; set; }

		public string Interest { get; set; }

		/// <summary>
		/// New users default to male, 1.778 m and 83.91 kg until real values are set.
		/// </summary>
		public string Gender { get; set; } = "male";

		public double Height { get; set; } = DefaultHeightMeters;

		public double Weight { get; set; } = DefaultWeightKgs;

		public string Bio { get; set; }

		public string Country { get; set; }

		public string Location { get; set; }
		
		public string Locale { get; set; }

		public string Timezone { get; set; }

		public string Units { get; set; }

		public bool? Premium { get; set; }

		public bool? Private { get; set; }

		public string ActivityLevel { get; set; }

		public double? GoalWeight { get; set; }

		public double? TargetWeightChange { get; set; }

		public double? WeightGoalStart { get; set; }

		public double? WeightGoalEnd { get; set; }

		public string[] WorkoutDays { get; set; }

		public string OnMissedWorkout { get; set; }

		public double? PreferredWorkoutLenghMin { get; set; }

		public double? PreferredWorkoutLenghMax { get; set; }

		public string OrganizationCode { get; set; }

		public string Google { get; set; }

		public string Facebook { get; set; }

		/// <summary>
		/// FacebookId is local only. The token sent to the server lives in Facebook.
		/// </summary>
		[JsonIgnore]
		public string FacebookId { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public SubscriptionTypes SubscriptionType { get; set; }

		public bool IsVelleNiaUser { get; set; }

		/// <summary>
		/// The music player's listener id for this user, kept on the account so that each console
		/// plays on as the same listener.
		/// </summary>
		public string FeedFmClientId { get; set; }

		[JsonIgnore]
		public bool HasFeedFmClientId => !string.IsNullOrWhiteSpace(FeedFmClientId);

		/// <summary>
		/// The heart-rate settings last fetched (GetHeartRateSettings) or set here; UpdateHeartRateSettings sends them.
		/// </summary>
		[JsonIgnore]
		public UserHeartRateSettings HeartRateSettings { get; set; }

		public void UpdateHeartRateSettingsDirectly(UserHeartRateSettings settings) {
			HeartRateSettings = settings;
		}

		public bool IsSecondary { get; set; }

		public bool IsPaused { get; set; }

		[JsonConverter(typeof(fenreVio.Api.Util.YearMonthDayConverter))]
		public DateTime? Expiration { get; set; }

		/// <summary>
		/// Json.NET calls ShouldSerialize methods by name, so a null Expiration is left out of the
		/// payload instead of being sent as null.
		/// </summary>
		public bool ShouldSerializeExpiration() {
			return Expiration != null;
		}

		[JsonConverter(typeof(fenreVio.Api.Util.YearMonthDayConverter))]
		public DateTime? Birthday { get; set; }

		/// <summary>
		/// A null Birthday is omitted from serialized JSON rather than sent as null.
		/// </summary>
		public bool ShouldSerializeBirthday() {
			return Birthday != null;
		}

		[JsonIgnore]
		public bool BirthdayIsValid {
			// The birthday must be on or before the date exactly 13 years before today. A null
			// birthday is always invalid.
			get { return Birthday != null && Birthday <= DateTime.Today.AddYears(-13); }
		}

		[JsonIgnore]
		public int Age { 
			get {
				return CalculateAge(DateTime.Now, Birthday);
			}
		}

		[JsonIgnore]
		public int HrMax {
			// This uses the 220-minus-age estimate. For example, age 40 gives 180. A missing
			// birthday gives 220.
			get { return 220 - Age; }
		}

		[JsonIgnore]
		public UserDevice Device {
			get; 
			set;
		}

		/// <summary>
		/// Gets or sets the current the user's billing
		/// </summary>
		/// <value>The user's billing</value>
		[JsonIgnore]
		public UserBilling Billing {
			get; 
			set;
		}

		/// <summary>
		/// Gets or sets the user's shipping
		/// </summary>
		/// <value>The user's shipping</value>
		[JsonIgnore]
		public UserShipping Shipping {
			get; 
			set;
		}

		[JsonIgnore]
		public UserSettings Settings {
			get;
			set;
		}

		[JsonIgnore]
		public UserPreferences Preferences {
			get;
			set;
		}

		[JsonIgnore]
		public bool IsMale {
			get {
				return Gender == "male";
			}
			set {
				// Any value other than true maps to "female", and any Gender other than exactly
				// "male" reads as false.
				Gender = (value == true ? "male" : "female");
			}
		}

		[JsonIgnore]
		public string FullName {
			get {
				// don't forget the spacing
				return string.Format("{0} {1}", Firstname ?? "", Lastname ?? "");
			}
		}

		[JsonIgnore]
		public bool IsMetric {
			get {
				// This throws NullReferenceException until Settings has been loaded, for example
				// by GetSettings or GetMe with populate set.
				return Settings.IsMetric;
			}
			set {
				Settings.IsMetric = value;
			}
		} 

		[JsonIgnore]
		public bool IsEmployee {
			get {
				// The match is a case-insensitive suffix check on the email. A null Email counts
				// as not an employee.
				return EmployeeEmailDomains.Any(x => Email?.EndsWith(x, StringComparison.OrdinalIgnoreCase) ?? false);
			}
		}

		/// <summary>
		/// How long (minutes) api objects will be cached since last access time.
		/// 
		/// IMPORTANT NOTE: this value is tightly coupled to the server-side cache duration of 60 minutes 
		/// for the currently authenticated user (api/users/me). You have to subtract the very slight time
		/// delay of the re-cache into your value here minus how many minutes you go under hitting
		/// the `/api/users/me` endpoint.
		/// 
		/// An alternate approach is a purger that checks the last time the user accessed whatever,
		/// and then caching dependent on that -- but no such functionality yet exists.
		/// </summary>
		/// <value>The maximum age minutes.</value>
		[JsonIgnore]
		static int MaximumGetMeValidationMinutes { get { return 90; } }

		[JsonIgnore]
		public static DateTime LastTimeGetMeInvalidated = DateTime.MinValue;
		#endregion

		#region Data Methods 
		/// <summary>
		/// Calculates the age.
		/// </summary>
		/// <returns>The age.</returns>
		/// <param name="current">Current.</param>
		/// <param name="birthday">Birthday.</param>
		protected int CalculateAge(DateTime current, DateTime? birthday) {
			// With no birthday the age is 0, which makes HrMax 220.
			if (birthday == null) return 0;

			var birthdayValue = ((DateTime)birthday);
			var result = current.Year - birthdayValue.Year;

			// The year difference is reduced by one when this year's birthday has not yet come.
			// For example, born 2000-06-15 and checked on 2024-03-01, the difference is 24, but
			// 2024-06-15 is still ahead, so the age is 23.
			if (current < birthdayValue.AddYears(result)) result--;
			
			return result;
		}

		/// <summary>
		/// A copy of the user whose changes leave this one as it is: values are copied, the
		/// objects the user holds are copied through JSON.
		/// </summary>
		public User DeepClone() {
			var clone = (User)MemberwiseClone();
			clone.WorkoutDays = WorkoutDays?.ToArray();
			clone.Device = CloneThroughJson(Device);
			clone.Billing = CloneThroughJson(Billing);
			clone.Shipping = CloneThroughJson(Shipping);
			clone.Settings = CloneThroughJson(Settings);
			clone.Preferences = CloneThroughJson(Preferences);
			return clone;
		}

		object IDeepCloneable.DeepClone() {
			return DeepClone();
		}

		static T CloneThroughJson<T>(T value) where T : class {
			return value == null ? null : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
		}

		/// <summary>
		/// Returns a markdown string representing the user.
		/// </summary>
		/// <returns>The markdown.</returns>
		public string Markdown() {
			return "## User\n\n* Id: " + Id + "\n* Username: " + Username + "\n* Email: " + Email + "\n* Name: " + Firstname + " " + Lastname;
		}

		/// <summary>
		/// GetImage attempts to load an image from the cache, and then fetches it if not found making the call wait until finished.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="cacheService">The container of caches as passed by an outside DI container (e.g. MvxContainer by CoreApp)</param>
		public async Task<IBitmap> GetImage(IBlobCacheService cacheService) {
			try {
				if (cacheService == null) {
					Log.Error("Api", "User GetImage could not resolve caching service, check your Mvx registrations.");
					return null;
				}

				var cache = cacheService.LocalMachine;

				// act as the null object pattern and return null when there is no image
				if (String.IsNullOrWhiteSpace(ImageUrl)) {
					Log.Warn("Api.User.GetImage", "Image url not set, skipping");
					return null;
				}

				// The response above is used only to learn the final URL after redirects. The
				// image itself is loaded separately through the cache.
				string finalUrl;
				using (var http = new System.Net.Http.HttpClient())
				using (var response = await http.GetAsync(ImageUrl)) {
					finalUrl = response?.RequestMessage?.RequestUri?.ToString();
				}

				// do not download images that we know are the generic avatars, 
				if (finalUrl != null && (finalUrl.Contains(DefaultMaleAvatar) || finalUrl.Contains(DefaultFemaleAvatar))) {
					Log.Warn("Api.User.GetImage", "Image url is generic default avatar, skipping");
					return null; 
				}


				try {
					// self-invalidate the image caching after 90 days so we don't keep stale images
					var image = await cache.LoadImageFromUrl(ImageUrl, true, null, null, DateTimeOffset.Now.AddDays(90));

					return image;
				} catch (Exception ex) {
					Log.Error("Api", "Error loading user image url: {0}".Fmt(ex.Message));
					return null;
				}
			} catch (Exception ex) {
				Log.Error("Api", "Failed to load user image", ex);
				return null;
			}
		}
		#endregion

		#region Service Methods

		/// <summary>
		/// Gets the user object representing the currently authentication user.
		/// </summary>
		/// <returns>The me.</returns>
		public static async Task<User> GetMe(IFenrevioApiService api, bool populate = true, bool force = false) {
			// The guard forces a fresh fetch on the first call (LastTimeGetMeInvalidated starts at
			// DateTime.MinValue), when force is set, and otherwise at most once every 90 minutes.
			// The fetched copy overwrites the cache entry for the returned Id, so the
			// GetOrFetchObject below reads it back instead of an older cached copy.
			if (force || DateTime.UtcNow.Subtract(LastTimeGetMeInvalidated).TotalMinutes > MaximumGetMeValidationMinutes) {
				// poor man's purge for special cases to ensure the latest version of the email is available
				// with precedence over an out-of-sync, disconnected server caching layer
				var tmp = await FetchMe(api);
				if (tmp != null) {
					await api.SecureCache.InsertObject(UserKeyForId(tmp.Id), tmp);
				}

				LastTimeGetMeInvalidated = DateTime.UtcNow;
			}

			// The lookup key comes from api.CurrentlyAuthenticatedUserId, not from the fetched
			// user's Id. If the two differ, the refreshed entry written above is not the one read
			// here. No expiration is passed, so this entry lasts until the next forced or timed
			// refresh overwrites it.
			var result = await api.SecureCache.GetOrFetchObject(UserKeyForId(api.CurrentlyAuthenticatedUserId), async () => { return await FetchMe(api); });

			// send back populated result
			if (populate && result != null) {
				// Settings and preferences are loaded in parallel. Each assigns its own property
				// on the result and uses its own cache key, so their order does not matter. The
				// force flag also bypasses their 30-minute caches.
				await Task.WhenAll(
					result.GetSettings(api, force), 
					result.GetPreferences(api, force)
				);
			}

			return result;
		} // Task

		public static async Task<User> FetchMe(IFenrevioApiService api) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.Me();
			});
		}

		public async Task<User> Create(IFenrevioApiService api) {
			if (Id != null)
				throw new Exception("user already exists");

			if (Email == null || Username == null || Password == null)
				throw new Exception("create is missing a required field");

			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.CreateUser(this);
			});
		}

		/// <summary>
		/// Create with resolve username conflicts in our signup workflow.  Because it's currently
		/// too messy to implement this via Polly since we need the API results (without exceptions for WebServiceException)
		/// and conditional retry logic (which currently requires exceptions and wrapping functions not taking generics).
		///
		/// Because the flow would cause infinite loops by recursing into this method vs calling the service creation method,
		/// we need a separate method for now.
		/// </summary>
		/// <returns>The with username conflict resolution.</returns>
		/// <param name="api">Api.</param>
		public virtual async Task<User> CreateWithUsernameConflictResolution(IFenrevioApiService api) {
			if (Id != null)
				throw new Exception("user already exists");

			if (Email == null || Username == null || Password == null)
				throw new Exception("create is missing a required field");

			// build a random string generator for username conflict resolution
			Random random = new Random();

			// The suffix format is built from the username before any padding. Retries therefore
			// append to the name as entered, not to the lengthened name. For example, "bob"
			// becomes "bob042".
			var usernameFormat = Username + "{0:000}";

			int attempts = 0;
			// Short usernames are padded up to MinimumUsernameLength before the collision check,
			// so the name checked and sent meets the server's minimum.
			if (Username.Length < MinimumUsernameLength) {
				Username = Username.LengthenByXChars(MinimumUsernameLength - Username.Length);
			}

			// retry with a random suffix while the username collides, giving up after a few attempts
			while (await ExistsWithUsername(api, Username)) {
				// random.Next(0, 999) returns 0 to 998, padded to three digits. A suffix can
				// repeat an earlier attempt.
				Username = String.Format(usernameFormat, random.Next(0, 999));

				// The check runs after a new name is picked, so the fifth collision throws even
				// though that last candidate is never checked. At most five existence checks are
				// made.
				if (++attempts >= 5) {
					throw new Exception("user already exists");
				}
			}

			// NOTE this is somewhat in walled-off land in that we can't chain one service call to another using polly.
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.CreateUser(this);
			});
		}

		public async Task<User> Update(IFenrevioApiService api) {
			if (Id == null) {
				throw new Exception("update is only for existing saved objects with an id");
			}

			// same as create but with an id
			Func<Task<User>> fetch = async () => {
				return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					return await api.Service.UpdateUser(Id, this);
				});
			};

			var result = await fetch();

			// update the cache
			await api.SecureCache.InsertObject(UserKeyForId(result.Id), result);

			return result;
		}

		public static async Task<bool> Delete(IFenrevioApiService api, string id) {
			try {
				// Any failure after the policy's retries becomes false. The exception is not
				// logged.
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.DeleteUser(id);
				});
			} catch (Exception ex) {
				return false;
			}

			return true;
		}

		protected static async Task<User> FetchUser(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUser(id);
			});
		}

		/// <summary>
		/// Gets the user with the specified id.
		/// </summary>
		/// <returns>The get.</returns>
		/// <param name="id">Identifier.</param>
		public static async Task<User> Get(IFenrevioApiService api, string id, bool force = false) {
			if (force) {
				// Invalidating first makes GetOrFetchObject miss and refetch. The new entry then
				// lives for 14 days.
				await api.SecureCache.InvalidateObject<User>(UserKeyForId(id));
			}

			return await api.SecureCache.GetOrFetchObject(UserKeyForId(id), async () => {
				return await User.FetchUser(api, id);
			}, DateTimeOffset.Now.AddDays(14));
		}

		/// <summary>
		/// Query returns a list of users for the entered search query on eligible fields.
		/// </summary>
		/// <returns>The query.</returns>
		/// <param name="query">Query.</param>
		public static async Task<UserList> SearchUsers(IFenrevioApiService api, string id, string query) {
			// A null query throws NullReferenceException here rather than this message.
			if (query.Length == 0) {
				throw new Exception("Query string is required");
			}

			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUserList(id, query);
			});
		}
		#endregion

		#region Sub-resource Data Calls
		public async Task<UserSettings> GetSettings(IFenrevioApiService api, bool force = false) {
			if (force) {
				await api.SecureCache.InvalidateObject<UserSettings>(userSettingsKey);
			}

			Settings = await api.SecureCache.GetOrFetchObject(userSettingsKey, async () => {
				return await FetchUserSettings(api, Id);
			}, DateTimeOffset.Now.AddMinutes(30));

			return Settings;
		}

		protected async Task<UserSettings> FetchUserSettings(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUserSettings(id);
			});
		}

		public async Task<UserSettings> UpdateSettings(IFenrevioApiService api) {
			if (Id == null || Settings == null) {
				throw new Exception("update is only for existing saved objects");
			}

			// same as create but with an id
			Func<Task<UserSettings>> fetch = async () => {
				return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					return await api.Service.UpdateUserSettings(Id, Settings);
				});
			};

			var result = await fetch();

			// update the cache
			await api.SecureCache.InsertObject(userSettingsKey, Settings, DateTimeOffset.Now.AddMinutes(30));

			return result;
		}

		[JsonIgnore]
		public WorkoutScalingSettings WorkoutScalingSettings { get; set; }

		public async Task<WorkoutScalingSettings> GetWorkoutScalingSettings(IFenrevioApiService api) {
			WorkoutScalingSettings = await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.GetGatewayService<fenreVio.Api.Gateway.IIFitLycanApi>().GetSettings(Id);
			});
			return WorkoutScalingSettings;
		}

		public async Task<WorkoutScalingSettings> UpdateWorkoutScalingSettings(IFenrevioApiService api) {
			if (Id == null || WorkoutScalingSettings == null) {
				throw new Exception("update is only for existing saved objects");
			}
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.GetGatewayService<fenreVio.Api.Gateway.IIFitLycanApi>().UpdateSettings(Id, WorkoutScalingSettings);
			});
		}

		[JsonIgnore]
		string userSettingsKey {
			get {
				// The key depends on Id, so a user without an Id shares the key "user-settings-"
				// with any other unsaved user.
				return "user-settings-" + Id;
			}
		}

		#region Followings and Followers: Social Relationship APIs
		public static async Task<UserFollowing> GetFollowing(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUsersThatUserFollows(id);
			});
		}

		public async Task<UserFollowing> FollowUser(IFenrevioApiService api, string followingId) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.StartFollowingUser(Id, followingId);
			});
		}

		public async Task<bool> StopFollowing(IFenrevioApiService api, string followingId) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.StopFollowingUser(Id, followingId);
				});
			} catch (Exception ex) {
				return false;
			}

			return true;
		}

		public static async Task<UserFollowers> GetFollowers(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetFollowingUsers(id);
			});
		}

		public async Task<UserFollowers> DenyFollower(IFenrevioApiService api, string followingId, UserFollowers.FollowerResponse response) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				// The response is sent as its EnumMember string value, so every FollowerResponse
				// member needs that attribute.
				return await api.Service.DenyFollowerRequest(Id, followingId, response.GetAttribute<EnumMemberAttribute>().Value);
			});
		}

		public async Task<bool> DeleteFollowing(IFenrevioApiService api, string followerId) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.DeleteFollowingUser(Id, followerId);
				});
			} catch (Exception ex) {
				return false;
			}

			return true;
		}
		#endregion
		#endregion

		#region User Preferences (child api)

		public async Task<UserPreferences> GetPreferences(IFenrevioApiService api, bool force = false) {
			if (force) {
				await api.SecureCache.InvalidateObject<UserPreferences>(userPreferencesKey);
			}

			Preferences = await api.SecureCache.GetOrFetchObject(userPreferencesKey, async () => {
				return await FetchUserPreferences(api, Id);
			}, DateTimeOffset.Now.AddMinutes(30));

			return Preferences;
		}

		protected async Task<UserPreferences> FetchUserPreferences(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUserPreferences(id);
			});
		}

		public async Task<UserPreferences> UpdatePreferences(IFenrevioApiService api) {
			if (Id == null || Preferences == null) {
				throw new Exception("update is only for existing saved objects");
			}

			// same as create but with an id
			Func<Task<UserPreferences>> fetch = async () => {
				return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					return await api.Service.UpdateUserPreferences(Id, Preferences);
				});
			};


			var result = await fetch();

			// update the cache
			await api.SecureCache.InsertObject(userPreferencesKey, Preferences, DateTimeOffset.Now.AddMinutes(30));

			return result;
		}

		[JsonIgnore]
		string userPreferencesKey {
			get {
				return "user-preferences-" + Id;
			}
		}

		#endregion

		#region Billing
		public async Task<UserBilling> GetBilling(IFenrevioApiService api) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUserBilling(Id);
			});
		}

		public async Task<UserBilling> UpdateBilling(IFenrevioApiService api) {
			// Unlike the calls around it, this runs without DefaultPolicy, so failures are not
			// retried and reach the caller directly.
			return await api.Service.UpdateUserBilling(Id, Billing);
		}

		/// <summary>
		/// A null id gives "-user", the key used when CurrentlyAuthenticatedUserId is null.
		/// </summary>
		public static string UserKeyForId(string id) {
			return id + "-user";
		}

		#endregion

		#region Shipping
		public async Task<UserShipping> GetShipping(IFenrevioApiService api) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetUserShipping(Id);
			});
		}

		public async Task<UserShipping> UpdateShipping(IFenrevioApiService api) {
			// This runs without DefaultPolicy, so there is no retry and exceptions propagate to
			// the caller.
			return await api.Service.UpdateUserShipping(Id, Shipping);
		}
		#endregion

		#region Utility 
		public static async Task<bool> ExistsWithEmail(IFenrevioApiService api, string email) {
			return await UserExists(api, "email", email);
		}

		public static async Task<bool> ExistsWithUsername(IFenrevioApiService api, string username) {
			return await UserExists(api, "username", username);
		}

		/// <summary>
		/// A not-found response surfaced by Refit through the policy is read as "does not exist".
		/// Other failures propagate to the caller, and the result of UserExists is ignored.
		/// </summary>
		protected static async Task<bool> UserExists(IFenrevioApiService api, string type, string value) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					return await api.Service.UserExists(type, value);
				});

				return true;
			} catch (Refit.ApiException e) when (e.StatusCode == System.Net.HttpStatusCode.NotFound) {
				return false;
			}
		}
		#endregion

		#region Change Password
		public async Task<bool> ChangePassword(IFenrevioApiService api, UserPasswordChange passwordChange) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.ChangeUserPassword(Id, passwordChange);
				});
				return true;
			} catch (Exception e) {
				return false;
			}
		}

		public static async Task<bool> ForgotPassword(IFenrevioApiService api, string email) {
			if (String.IsNullOrEmpty(email)) {
				throw new ArgumentNullException("email");
			}

			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					// Only Email is set on this temporary user. The other fields keep their
					// defaults, including Gender "male" and the default height and weight, if they
					// are serialized.
					await api.Service.RequestForgotPasswordEmail(new User { Email = email });
				});
				return true;
			} catch (Exception e) {
				return false;
			}
		}
		#endregion

		#region Remember me
		public async Task<List<UserDevice>> RegisterDevice(IFenrevioApiService api) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.RegisterUserDevice(Id, Device);
			});
		}

		public async Task<List<UserDevice>> DeregisterDevice(IFenrevioApiService api) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.DeregisterUserDevice(Id, Device);
			});
		}
		#endregion

		#region Secondary Users

		public static async Task<List<UserInvitedUser>> GetSecondaries(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetSecondaryUsersOfPrimary(id);
			});
		}

		public static async Task<UserInvitedUser> GetPrimary(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetPrimaryUserOfSecondary(id);
			});
		}

		public static async Task<bool> RemoveSecondary(IFenrevioApiService api, string id, string secondaryId) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.RemoveSecondaryUserOfPrimary(id, secondaryId);
				});
			} catch {
				return false;
			}
			return true;
		}

		// N.B. This is a primary-initiated call.
		public static async Task<bool> InviteSecondaryUser(IFenrevioApiService api, string id, string secondaryId, UserInvite invitation) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.InviteSecondaryUser(id, secondaryId, invitation);
				});
			} catch (Exception e) {
				return false;
			}
			return true;
		}

		public static async Task<bool> RespondSecondaryUser(IFenrevioApiService api, string id, string primaryId, UserInviteResponse response) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.RespondSecondaryUser(id, primaryId, response);
				});
			} catch (Exception e) {
				return false;
			}
			return true;
		}

		public static async Task<List<UserInvitedUser>> GetInvites(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetSecondaryInvitesOfPrimaryUser(id);
			});
		}

		public static async Task<List<UserInvitedUser>> GetPrimaryInvites(IFenrevioApiService api, string id) {
			return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetPrimaryInvitesOfPrimaryUser(id);
			});
		}

		public static async Task<bool> RevokeSecondariyInvite(IFenrevioApiService api, string id, string secondaryId) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.RevokeSecondaryUserInvitation(id, secondaryId);
				});
			} catch {
				return false;
			}
			return true;
		}

		// N.B. This is a secondary-user call.
		public static async Task<bool> Unlink(IFenrevioApiService api, string id) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.UnlinkPrimaryFromSecondary(id);
				});
			} catch {
				return false;
			}
			return true;
		}
		#endregion

		public static async Task<bool> ConnectGooglePlus(IFenrevioApiService api, string code) {
			try {
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.ConnectUserGooglePlus(code);
				});
			} catch (Exception e) {
				return false;
			}
			return true;
		}

		public async Task LinkFacebookAccount(IFenrevioApiService api, string token = null) {
			if (this.Id == null) {
				throw new FacebookLinkingException("Link to facebook is only for existing saved users with an id.");
			}

			// Ordinal comparison. A null CurrentlyAuthenticatedUserId never matches, because Id
			// was checked non-null above.
			if (!String.Equals(this.Id, api.CurrentlyAuthenticatedUserId)) {
				throw new FacebookLinkingException("Can only link the currently authenticated user from facebook");
			}

			// An explicit token takes precedence over the Facebook field.
			var fbToken = token ?? Facebook;
			if (String.IsNullOrWhiteSpace(fbToken)) {
				throw new FacebookLinkingException("Can not connect to facebook without the token. Pass it in or set the Facebook field of the user object");
			}

			try {
				// fetch
				await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.LinkFacebookAccount(fbToken);
				});
			} catch (Refit.ApiException ex) {
				// Only a 400 response is mapped to FacebookLinkingException. Other API errors, and
				// exceptions not from Refit, propagate unchanged.
				if (ex.StatusCode == System.Net.HttpStatusCode.BadRequest) {
					throw new FacebookLinkingException("Invalid facebook token provided to the web API");
				}

				throw;
			}
		}

		public async Task UnlinkFacebookAccount(IFenrevioApiService api) {
			if (this.Id == null) {
				throw new FacebookLinkingException("Unlink from facebook is only for existing saved objects with an id.");
			}

			if (!String.Equals(this.Id, api.CurrentlyAuthenticatedUserId)) {
				throw new FacebookLinkingException("Can only unlink the currently authenticated user from facebook");
			}

			await WebDataObject.DefaultPolicy.ExecuteAsync(async () => {
				await api.Service.UnlinkFacebookAccount();
			});
		}
	}
}
