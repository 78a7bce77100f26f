/*
 * Declares the HTTP contract for the fitness service back end as a Refit interface, grouped by
 * resource: OAuth tokens, users and their links, workouts, feeds, logs, commerce, challenges and
 * console content. Each method is one call. Its attribute gives the verb and the path, and {name}
 * segments are filled from parameters of the same name. [Body] parameters are serialized into the
 * request body, and other simple parameters become query-string values. No state is held here: a
 * Refit-generated client implements the interface, and each returned Task completes once the
 * response has been received and turned into the declared type. Every call also carries a fixed
 * Authorization word, Basic, Bearer or Both, which is a marker and not a credential.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Refit;

namespace fenreVio.Api
{
    /// <summary>
    /// Refit builds the implementation from these attributes at run time, so renaming a parameter
    /// or editing a path string changes the request on the wire without any compile error.
    /// </summary>
    public interface IFenrevioApi
    {
        /// <summary>
        /// The three token calls post to the same path and differ only in the request type they
        /// pass, so the fields of that object are what tell the password, third-party and refresh
        /// flows apart.
        /// </summary>
        [Post("/oauth/token")]
        Task<AuthToken> AuthPasswordFlow(AuthTokenRequest authTokenRequest);

        [Post("/oauth/token")]
        Task<AuthToken> AuthProviderFlow(ThirdPartyAuthTokenRequest authTokenRequest);

        /// <summary>
        /// Returns a new AuthToken, and nothing here stores it. A later Bearer call uses the new
        /// token only if the caller keeps it.
        /// </summary>
        [Post("/oauth/token")]
        Task<AuthToken> RefreshToken(RefreshTokenRequest refreshTokenRequest);

        // users

        [Post("/v1/users")]
        [Headers("Authorization: Basic")]
        Task<User> CreateUser([Body] User user);

        /// <summary>
        /// The path has no id, so which user comes back depends only on the credential sent with
        /// the call. GetUser names the user explicitly instead.
        /// </summary>
        [Get("/v1/me")]
        [Headers("Authorization: Bearer")]
        Task<User> Me();

        /// <summary>
        /// The id argument replaces {id} in the path by name match. Every {name} segment below is
        /// bound the same way.
        /// </summary>
        [Get("/v1/users/{id}")]
        [Headers("Authorization: Bearer")]
        Task<User> GetUser(string id);

        [Put("/v1/users/{id}")]
        [Headers("Authorization: Bearer")]
        Task<User> UpdateUser(string id, [Body] User user);

        /// <summary>
        /// A result-less Task completes once a success response arrives. By Refit's default
        /// handling, a non-success status surfaces as an ApiException when awaited, here and for
        /// every other call.
        /// </summary>
        [Delete("/v1/users/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteUser(string id);

        /// <summary>
        /// There is no {query} placeholder, so query travels as a query-string value after the id
        /// path.
        /// </summary>
        [Get("/v1/users/{id}/lookup")]
        [Headers("Authorization: Bearer")]
        Task<UserList> GetUserList(string id, string query);

        /// <summary>
        /// Reading and replacing settings share one path, and only the verb differs. The
        /// preferences, billing and shipping pairs below follow the same pattern.
        /// </summary>
        [Get("/v1/users/{id}/settings")]
        [Headers("Authorization: Bearer")]
        Task<UserSettings> GetUserSettings(string id);

        [Put("/v1/users/{id}/settings")]
        [Headers("Authorization: Bearer")]
        Task<UserSettings> UpdateUserSettings(string id, [Body] UserSettings settings);

        [Get("/v1/users/{id}/preferences")]
        [Headers("Authorization: Bearer")]
        Task<UserPreferences> GetUserPreferences(string id);

        [Put("/v1/users/{id}/preferences")]
        [Headers("Authorization: Bearer")]
        Task<UserPreferences> UpdateUserPreferences(string id, [Body] UserPreferences preferences);

        [Get("/v1/users/{id}/following")]
        [Headers("Authorization: Bearer")]
        Task<UserFollowing> GetUsersThatUserFollows(string id);

        /// <summary>
        /// No body is sent, so the two path ids alone name the relationship. StopFollowingUser
        /// deletes the same path.
        /// </summary>
        [Put("/v1/users/{id}/following/{following_id}")]
        [Headers("Authorization: Bearer")]
        Task<UserFollowing> StartFollowingUser(string id, string following_id);

        [Delete("/v1/users/{id}/following/{following_id}")]
        [Headers("Authorization: Bearer")]
        Task StopFollowingUser(string id, string following_id);

        [Get("/v1/users/{id}/followers/?/?")]
        [Headers("Authorization: Bearer")]
        Task<UserFollowers> GetFollowingUsers(string id);

        /// <summary>
        /// The response string becomes the last path segment, so whatever answer value the caller
        /// passes is what the server receives.
        /// </summary>
        [Put("/v1/users/{id}/followers/{follower_id}/{response}")]
        [Headers("Authorization: Bearer")]
        Task<UserFollowers> DenyFollowerRequest(string id, string follower_id, string response);

        [Delete("/v1/users/{id}/followers/{follower_id}?/?")]
        [Headers("Authorization: Bearer")]
        Task DeleteFollowingUser(string id, string follower_id);

        /// <summary>
        /// The secondary id sits in the path and the UserInvite body carries the rest.
        /// RevokeSecondaryUserInvitation deletes this same path.
        /// </summary>
        [Put("/v1/users/{id}/secondary/invitations/{secondary_id}")]
        [Headers("Authorization: Bearer")]
        Task InviteSecondaryUser(string id, string secondary_id, [Body] UserInvite invite);

        /// <summary>
        /// Here {id} is the user answering, and primary_id names the other side under
        /// secondary/response.
        /// </summary>
        [Put("/v1/users/{id}/secondary/response/{primary_id}")]
        [Headers("Authorization: Bearer")]
        Task RespondSecondaryUser(string id, string primary_id, [Body] UserInviteResponse response);

        /// <summary>
        /// The JSON array is deserialized into a List, so an empty array gives an empty list rather
        /// than null.
        /// </summary>
        [Get("/v1/users/{id}/secondary")]
        [Headers("Authorization: Bearer")]
        Task<List<UserInvitedUser>> GetSecondaryUsersOfPrimary(string id);

        /// <summary>
        /// Returns a single object, unlike the list returned by the secondary lookup above.
        /// </summary>
        [Get("/v1/users/{id}/primary")]
        [Headers("Authorization: Bearer")]
        Task<UserInvitedUser> GetPrimaryUserOfSecondary(string id);

        /// <summary>
        /// Targets secondary/{secondary_id}, while RevokeSecondaryUserInvitation targets
        /// secondary/invitations/{secondary_id}. Swapping the two addresses a different resource.
        /// </summary>
        [Delete("/v1/users/{id}/secondary/{secondary_id}")]
        [Headers("Authorization: Bearer")]
        Task RemoveSecondaryUserOfPrimary(string id, string secondary_id);

        [Delete("/v1/users/{id}/secondary/invitations/{secondary_id}")]
        [Headers("Authorization: Bearer")]
        Task RevokeSecondaryUserInvitation(string id, string secondary_id);

        [Get("/v1/users/{id}/secondary/invitations")]
        [Headers("Authorization: Bearer")]
        Task<List<UserInvitedUser>> GetSecondaryInvitesOfPrimaryUser(string id);

        /// <summary>
        /// Only the caller's own id is given, because the link path has no second id.
        /// </summary>
        [Delete("/v1/users/{id}/link")]
        [Headers("Authorization: Bearer")]
        Task UnlinkPrimaryFromSecondary(string id);

        /// <summary>
        /// Returns ids only as strings. Full records need further calls such as GetUser.
        /// </summary>
        [Get("/v1/users/{id}/cousers")]
        [Headers("Authorization: Bearer")]
        Task<List<string>> GetAllLinkedUsersIds(string id);

        /// <summary>
        /// Both type and value are path segments, so the value text is escaped into the URL path
        /// rather than sent as a query.
        /// </summary>
        [Get("/v1/users/exists/{type}/{value}")]
        [Headers("Authorization: Basic")]
        Task<UserPreferences> UserExists(string type, string value);

        [Get("/v1/users/{id}/billing")]
        [Headers("Authorization: Bearer")]
        Task<UserBilling> GetUserBilling(string id);

        [Put("/v1/users/{id}/billing")]
        [Headers("Authorization: Bearer")]
        Task<UserBilling> UpdateUserBilling(string id, [Body] UserBilling billing);

        [Get("/v1/users/{id}/shipping")]
        [Headers("Authorization: Bearer")]
        Task<UserShipping> GetUserShipping(string id);

        [Put("/v1/users/{id}/shipping")]
        [Headers("Authorization: Bearer")]
        Task<UserShipping> UpdateUserShipping(string id, [Body] UserShipping shipping);

        /// <summary>
        /// Reads primary/invitations, the counterpart of the secondary/invitations list above.
        /// </summary>
        [Get("/v1/users/{id}/primary/invitations")]
        [Headers("Authorization: Bearer")]
        Task<List<UserInvitedUser>> GetPrimaryInvitesOfPrimaryUser(string id);

        /// <summary>
        /// Nothing is returned, so a successful change is known only from the Task completing
        /// without an exception.
        /// </summary>
        [Put("/v1/users/{id}/password")]
        [Headers("Authorization: Bearer")]
        Task ChangeUserPassword(string id, [Body] UserPasswordChange changePassword);

        /// <summary>
        /// Reuses the whole User type as the body, so every serialized User field is posted.
        /// </summary>
        [Post("/v1/users/forgot_password")]
        [Headers("Authorization: Basic")]
        Task RequestForgotPasswordEmail([Body] User email);

        /// <summary>
        /// Returns the device list after the change. DeregisterUserDevice posts the same body shape
        /// to its own path.
        /// </summary>
        [Put("/v1/users/{id}/register_push_notification_device")]
        [Headers("Authorization: Bearer")]
        Task<List<UserDevice>> RegisterUserDevice(string id, [Body] UserDevice device);

        [Put("/v1/users/{id}/deregister_push_notification_device")]
        [Headers("Authorization: Bearer")]
        Task<List<UserDevice>> DeregisterUserDevice(string id, [Body] UserDevice device);

        /// <summary>
        /// Uses the third marker, Both, which is shared with CreateWorkout, LoadWorkouts and the
        /// workout-of-the-day calls.
        /// </summary>
        [Get("/v1/workouts/{id}")]
        [Headers("Authorization: Both")]
        Task<Workout> GetWorkout(string id);

        [Post("/v1/workouts")]
        [Headers("Authorization: Both")]
        Task<Workout> CreateWorkout([Body] Workout workout);

        /// <summary>
        /// Posts a Rating to the ratings sub-resource, but the reply is the updated Workout rather
        /// than the rating.
        /// </summary>
        [Post("/v1/workouts/{id}/ratings")]
        [Headers("Authorization: Bearer")]
        Task<Workout> SetWorkoutRating(string id, [Body] Rating rating);

        [Get("/v1/workouts/{id}/completed_count")]
        [Headers("Authorization: Bearer")]
        Task<CompletedCount> GetWorkoutCompletedCount(string id);

        /// <summary>
        /// Every argument after id goes into the query string. The nullable age bounds let the
        /// caller give one, both or neither.
        /// </summary>
        [Get("/v1/workouts/{id}/standings")]
        [Headers("Authorization: Bearer")]
        Task<List<WorkoutStanding>> GetWorkoutStandings(string id, string gender, string group, string equipment, int? min_age, int? max_age);

        [Get("/v1/list_workouts/{id}")]
        [Headers("Authorization: Bearer")]
        Task<ListWorkout> GetListWorkout(string id);

        [Get("/v1/list_workouts/free_preview")]
        [Headers("Authorization: Bearer")]
        Task<ListWorkout> GetListWorkoutFreePreview();

        /// <summary>
        /// ids is one string sent as a single query value, so the caller must pack several ids into
        /// it. GetMovements, GetConversations, LoadWorkouts, GetPrograms and GetRecipes work the
        /// same way.
        /// </summary>
        [Get("/v1/list_workouts/")]
        [Headers("Authorization: Bearer")]
        Task<List<ListWorkout>> GetListWorkouts(string ids);

        [Get("/v1/list_workouts/{id}/like")]
        [Headers("Authorization: Bearer")]
        Task<ListWorkoutLikeStatus> GetListWorkoutLikeStatus(string id);

        /// <summary>
        /// Like and dislike both post a ListWorkoutLikeComment, and only the last path segment
        /// differs.
        /// </summary>
        [Post("/v1/list_workouts/{id}/like")]
        [Headers("Authorization: Bearer")]
        Task LikeListWorkout(string id, [Body] ListWorkoutLikeComment comment);

        [Post("/v1/list_workouts/{id}/dislike")]
        [Headers("Authorization: Bearer")]
        Task DislikeListWorkout(string id, [Body] ListWorkoutLikeComment comment);

        /// <summary>
        /// The nullable before and after values let a page window be bounded on one side, both
        /// sides or neither. The three feed calls share this parameter set.
        /// </summary>
        [Get("/v1/feed_items/community")]
        [Headers("Authorization: Bearer")]
        Task<List<Feed>> GetCommunityFeed(long? before, long? after, string filter, bool? exclude_wearable_data);

        [Get("/v1/feed_items/profile")]
        [Headers("Authorization: Bearer")]
        Task<List<Feed>> GetProfileFeed(long? before, long? after, string filter, bool? exclude_wearable_data);

        /// <summary>
        /// Unlike the community and profile feeds, this one names a user by id in the path.
        /// </summary>
        [Get("/v1/feed_items/user_news/{id}")]
        [Headers("Authorization: Bearer")]
        Task<List<Feed>> GetNewsProfileFeed(string id, long? before, long? after, string filter, bool? exclude_wearable_data);
        
        [Get("/v1/movements/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Movement> GetMovement(string id);

        [Get("/v1/movements")]
        [Headers("Authorization: Bearer")]
        Task<List<Movement>> GetMovements(string ids);

        [Get("/v1/conversations/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Conversation> GetConversation(string id);

        /// <summary>
        /// The path ends in a slash, unlike UnsubscribeConversation, and the URL keeps it as
        /// written.
        /// </summary>
        [Put("/v1/conversations/{id}/subscribe/")]
        [Headers("Authorization: Bearer")]
        Task SubscribeConversation(string id);

        [Put("/v1/conversations/{id}/unsubscribe")]
        [Headers("Authorization: Bearer")]
        Task UnsubscribeConversation(string id);

        /// <summary>
        /// subscribed and since are optional filters next to the packed ids string.
        /// </summary>
        [Get("/v1/conversations")]
        [Headers("Authorization: Bearer")]
        Task<List<Conversation>> GetConversations(string ids, bool? subscribed, long? since);

        [Post("/v1/conversations")]
        [Headers("Authorization: Bearer")]
        Task<Conversation> CreateConversation([Body] Conversation conversation);

        // oauth

        [Get("/v1/me/connect/google_plus")]
        [Headers("Authorization: Bearer")]
        Task ConnectUserGooglePlus(string code);

        // social

        [Put("/v1/me/connect/facebook")]
        [Headers("Authorization: Bearer")]
        Task LinkFacebookAccount(string token);

        /// <summary>
        /// Takes no argument, whereas linking sends a token.
        /// </summary>
        [Put("/v1/me/disconnect/facebook")]
        [Headers("Authorization: Bearer")]
        Task UnlinkFacebookAccount();

        // workouts

        [Get("/v1/workouts")]
        [Headers("Authorization: Both")]
        Task<List<Workout>> LoadWorkouts(string ids, string trim = null);

        /// <summary>
        /// The path already holds a fixed trim list. The method's own query values are added after
        /// it, and unlike LoadWorkouts the caller cannot change what is trimmed.
        /// </summary>
        [Get("/v1/workouts?trim=controls,media,geo,video_id")]
        [Headers("Authorization: Bearer")]
        Task<List<Workout>> SearchWorkouts(string ids, string type, string owner_id, string target_type, bool? has_geo, double? target_value);

        // logging activity

        [Get("/v1/activity_logs/types")]
        [Headers("Authorization: Bearer")]
        Task<List<ActivityLogType>> GetActivityLogTypes();

        /// <summary>
        /// Three activity-log posts share this path with trim=stats. Only the authorization marker
        /// and the method name separate them.
        /// </summary>
        [Post("/v1/activity_logs?trim=stats")]
        [Headers("Authorization: Bearer")]
        Task<ActivityLog> CreateActivityLog([Body] ActivityLog activityLog);

        /// <summary>
        /// Uses the Basic marker where its siblings use Bearer.
        /// </summary>
        [Post("/v1/activity_logs?trim=stats")]
        [Headers("Authorization: Basic")]
        Task<ActivityLog> CreateActivityLogAnonymous([Body] ActivityLog activityLog);

        /// <summary>
        /// Its attributes match CreateActivityLog exactly, so anything that makes the log private
        /// has to be set in the ActivityLog passed in.
        /// </summary>
        [Post("/v1/activity_logs?trim=stats")]
        [Headers("Authorization: Bearer")]
        Task<ActivityLog> CreatePrivateActivityLog([Body] ActivityLog activityLog);

        [Get("/v1/activity_logs/{id}")]
        [Headers("Authorization: Bearer")]
        Task<ActivityLog> GetActivityLog(string id);

        [Delete("/v1/activity_logs/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteActivityLog(string id);

        /// <summary>
        /// filter_redundant is a plain bool, so it is sent on every call even when the other
        /// filters are null. page and per_page are strings, not ints.
        /// </summary>
        [Get("/v1/activity_logs")]
        [Headers("Authorization: Bearer")]
        Task<List<ActivityLog>> SearchActivityLogs(long? before, long? after, string type, string workout_id, string list_workout_id, string page, string per_page, string trim, bool filter_redundant);

        /// <summary>
        /// The body is SleepData, but the reply is a list of ActivityLog.
        /// </summary>
        [Post("/v1/activity_logs/sleep")]
        [Headers("Authorization: Bearer")]
        Task<List<ActivityLog>> StoreSleepData([Body] SleepData activityLog);

        // food

        [Get("/v1/foods/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Food> GetFood(string id);

        [Post("/v1/foods")]
        [Headers("Authorization: Bearer")]
        Task<Food> CreateFood([Body] Food food);

        /// <summary>
        /// Posts the same Food shape as CreateFood, but to the separate calories endpoint.
        /// </summary>
        [Post("/v1/foods/calories")]
        [Headers("Authorization: Bearer")]
        Task<Food> CreateFoodFromCalories([Body] Food food);

        // shoe logs

        [Get("/v1/shoe_logs/{id}")]
        [Headers("Authorization: Bearer")]
        Task<ShoeLog> GetShoeLog(string id);

        [Delete("/v1/shoe_logs/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteShoeLog(string id);

        [Get("/v1/shoe_logs")]
        [Headers("Authorization: Bearer")]
        Task<List<ShoeLog>> GetShoeLogs(long? before, long? after);

        [Post("/v1/shoe_logs")]
        [Headers("Authorization: Bearer")]
        Task<ShoeLog> CreateShoeLog([Body] ShoeLog shoeLog);

        // goals

        [Get("/v1/daily_goal")]
        [Headers("Authorization: Bearer")]
        Task<List<DailyGoal>> GetDailyGoals();

        /// <summary>
        /// Sends one Goal and gets back the whole DailyGoal list, the same shape GetDailyGoals
        /// returns.
        /// </summary>
        [Put("/v1/daily_goal")]
        [Headers("Authorization: Bearer")]
        Task<List<DailyGoal>> SetDailyGoals([Body] Goal goal);

        // standings
        [Get("/v1/standings")]
        [Headers("Authorization: Bearer")]
        Task<UserStandings> GetUserStandings(string window, string category);

        /* IN APP PURCHASES */
        [Post("/v1/in_app_purchases/android/memberships")]
        [Headers("Authorization: Bearer")]
        Task<InAppPurchaseAndroid> PurchaseAndroidMembership([Body] InAppPurchaseAndroid androidMembership);

        /// <summary>
        /// With a Task&lt;string&gt; result, Refit hands back the raw response text without JSON
        /// deserialization. MakePurchaseIos, CheckRenewal and GetWorkoutRecommendations behave the
        /// same way.
        /// </summary>
        [Post("/v1/in_app_purchases/android/user")]
        [Headers("Authorization: Bearer")]
        Task<string> MakePurchaseAndroid([Body] InAppPurchaseAndroid androidUser);

        [Post("/v1/in_app_purchases/ios/memberships")]
        [Headers("Authorization: Bearer")]
        Task<InAppPurchaseIos> PurchaseIosMembership([Body] InAppPurchaseIos iosMembership);

        [Post("/v1/in_app_purchases/ios/user")]
        [Headers("Authorization: Bearer")]
        Task<string> MakePurchaseIos([Body] InAppPurchaseIos iosUser);

        [Get("/v1/in_app_purchases/check_renewal")]
        [Headers("Authorization: Bearer")]
        Task<string> CheckRenewal();

        // featured workout

        [Get("/v1/workout_of_the_day/{type}/{softwareNumber}")]
        [Headers("Authorization: Both")]
        Task<WorkoutOfTheDay> GetWorkoutOfTheDay(string type, int softwareNumber);

        /// <summary>
        /// softwareNumber is an int path segment, written as its decimal text, for example 42
        /// becomes /42.
        /// </summary>
        [Get("/v1/workout_of_the_day/history/{type}/{softwareNumber}")]
        [Headers("Authorization: Bearer")]
        Task<List<WorkoutOfTheDay>> GetWorkoutOfTheDayHistory(string type, int softwareNumber);

        [Get("/v1/workout_of_the_day/coach_plus/{type}/{softwareNumber}")]
        [Headers("Authorization: Both")]
        Task<WorkoutOfTheDayCoachPlus> GetWorkoutOfTheDayCoachPlus(string type, int softwareNumber);

        //  IP location

        [Get("/v1/geo_ip/{IP}")]
        [Headers("Authorization: Bearer")]
        Task<GeoIp> GetGeoIp(string Ip);

        /// <summary>
        /// The path ends in a slash, while the create call's path does not.
        /// </summary>
        [Get("/v1/user_equipments/")]
        [Headers("Authorization: Bearer")]
        Task<List<UserEquipment>> GetUserEquipment();

        [Post("/v1/user_equipments")]
        [Headers("Authorization: Bearer")]
        Task<UserEquipment> CreateOrUpdateUserEquipment(UserEquipment equipment);

        [Delete("/v1/user_equipments/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteUserEquipment(string id);

        [Get("/v1/users/{id}/calorie_targets")]
        [Headers("Authorization: Bearer")]
        Task<CalorieTargets> GetCalorieTargets(string id);

        [Get("/v1/recommendations/list_workouts")]
        [Headers("Authorization: Bearer")]
        Task<List<ListWorkout>> GetListWorkoutRecommendations();

        [Get("/v1/recommendations/workouts")]
        [Headers("Authorization: Bearer")]
        Task<string> GetWorkoutRecommendations();

        [Get("/v1/recommendations/sleep")]
        [Headers("Authorization: Bearer")]
        Task<RecommendationSleep> GetSleepRecommendations();

        [Get("/v1/recommendations/activity")]
        [Headers("Authorization: Bearer")]
        Task<RecommendationActivity> GetActivityRecommendations();

        /// <summary>
        /// weight is optional, and target_weight_change is passed as free text in the query.
        /// </summary>
        [Get("/v1/recommendations/calorie_goals")]
        [Headers("Authorization: Bearer")]
        Task<RecommendationCalorieGoals> GetCalorieGoalRecommendations(double? weight, string target_weight_change);

        [Get("/v1/recommendations/steps")]
        [Headers("Authorization: Bearer")]
        Task<RecommendationSteps> GetStepsRecommendations();

        [Get("/v1/recommendations/water")]
        [Headers("Authorization: Bearer")]
        Task<RecommendationWater> GetWaterRecommendations();

        /// <summary>
        /// calories is a non-nullable int, so a value is always sent, and 0 is sent as 0.
        /// </summary>
        [Get("/v1/meals/recommendations")]
        [Headers("Authorization: Bearer")]
        Task<List<Meal>> GetMealRecommendations(int calories);

        /// <summary>
        /// The promo code is put into the path, so its text is escaped as a path segment.
        /// </summary>
        [Get("/v1/promo_codes/{code}")]
        [Headers("Authorization: Basic")]
        Task<PromoCode> RetrievePromoCode(string code);

        [Get("/v1/store_items/{id}")]
        [Headers("Authorization: Bearer")]
        Task<StoreItem> GetStoreItem(string id);

        [Get("/v1/orders/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Order> GetOrder(string id);

        [Get("/v1/orders/")]
        [Headers("Authorization: Bearer")]
        Task<List<Order>> GetOrders();

        /// <summary>
        /// The body is the nested Order.Cart type, but the reply is a full Order whose id
        /// ChargeOrder then uses with no body.
        /// </summary>
        [Post("/v1/orders/")]
        [Headers("Authorization: Bearer")]
        Task<Order> CreateOrder([Body] Order.Cart order);

        [Post("/v1/orders/{id}/charge")]
        [Headers("Authorization: Bearer")]
        Task<Order> ChargeOrder(string id);

        [Get("/v1/equipment_users/{id}")]
        [Headers("Authorization: Bearer")]
        Task<EquipmentUser> GetEquipmentUser(string id);

        /// <summary>
        /// The body comes first in the parameter list, but id is still bound to {id} by name, so
        /// parameter order does not matter here or in the other body-first calls.
        /// </summary>
        [Put("/v1/equipment_users/{id}")]
        [Headers("Authorization: Bearer")]
        Task<EquipmentUser> UpdateEquipmentUser([Body] EquipmentUser equipmentUser, string id);

        [Post("/v1/equipment_users")]
        [Headers("Authorization: Basic")]
        Task<EquipmentUser> RegisterEquipmentUser([Body] EquipmentUser equipmentUser);

        [Get("/v1/rock_my_run/free_playlists")]
        [Headers("Authorization: Bearer")]
        Task<RockMyRunPlaylist> GetRockMyRunFreePlaylists();

        /// <summary>
        /// Here year and month fill path segments. GetRockMyRunUsages takes the same two values but
        /// sends them as query values.
        /// </summary>
        [Get("/v1/rock_my_run/usages/{year}/{month}")]
        [Headers("Authorization: Bearer")]
        Task<RockMyRunUsage> GetRockMyRunUsage(int year, int month);

        [Get("/v1/rock_my_run/usages")]
        [Headers("Authorization: Bearer")]
        Task<List<RockMyRunUsage>> GetRockMyRunUsages(int year, int month);

        /// <summary>
        /// Replaces the usage for one year/month pair with the body and returns the stored copy.
        /// </summary>
        [Put("/v1/rock_my_run/usages/{year}/{month}")]
        [Headers("Authorization: Bearer")]
        Task<RockMyRunUsage> UpdateRockMyRunUsage(int year, int month, [Body] RockMyRunUsage rockMyRun);

        [Post("/v1/shop_orders")]
        [Headers("Authorization: Bearer")]
        Task<ShopOrder> CreateShopOrder([Body] ShopOrder shopOrder);

        /// <summary>
        /// All four filters are strings sent as query values. The ids string follows the packed-ids
        /// pattern.
        /// </summary>
        [Get("/v1/store_items/")]
        [Headers("Authorization: Bearer")]
        Task<List<StoreItem>> GetStoreItems(string category, string accountType, string mainAccountMembership, string ids);

        [Get("/v1/embedded_sku")]
        [Headers("Authorization: Basic")]
        Task<List<StoreItem>> GetEmbeddedSkus();

        // User Log
        [Post("/v1/user_logs")]
        [Headers("Authorization: Bearer")]
        Task<UserLog> CreateUserLog([Body] UserLog userLog);

        [Get("/v1/user_logs/{id}")]
        [Headers("Authorization: Bearer")]
        Task<UserLog> GetUserLog(string id);

        [Delete("/v1/user_logs/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteUserLog(string id);

        /// <summary>
        /// Optional before and after bounds plus a type filter, all sent as query values.
        /// </summary>
        [Get("/v1/user_logs")]
        [Headers("Authorization: Bearer")]
        Task<List<UserLog>> SearchUserLogs(long? before, long? after, string type);

        // comments 
        [Get("/v1/{entity}/{entity_id}/comments/{comment_id}")]
        [Headers("Authorization: Bearer")]
        Task<Comment> GetComment(string entity, string entity_id, string comment_id);

        /// <summary>
        /// The only call that also sets Content-Type explicitly. The entity pair picks the parent,
        /// so the comment calls work for any entity kind the path accepts.
        /// </summary>
        [Post("/v1/{entity}/{entity_id}/comments")]
        [Headers("Authorization: Bearer", "Content-Type: application/json")]
        Task<Comment> CreateComment([Body] Comment comment, string entity, string entity_id);

        [Delete("/v1/{entity}/{entity_id}/comments/{comment_id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteComment(string entity, string entity_id, string comment_id);

        [Get("/v1/{entity}/{entity_id}/comments")]
        [Headers("Authorization: Bearer")]
        Task<List<Comment>> GetComments(string entity, string entity_id);

        /// <summary>
        /// Takes one packed string of related ids and returns a dictionary with a list of comments
        /// under each string key.
        /// </summary>
        [Get("/v1/comment/bulk")]
        [Headers("Authorization: Bearer")]
        Task<Dictionary<string, List<Comment>>> GetBulkComments(string related_ids);


        //Events

        [Get("/v1/events/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Event> GetEvent(string id);

        [Delete("/v1/events/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteEvent(string id);

        [Put("/v1/events/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Event> UpdateEvent(string id, [Body] Event updateEvent);

        /// <summary>
        /// Eleven string filters, all query values, including the date range and paging.
        /// </summary>
        [Get("/v1/events")]
        [Headers("Authorization: Bearer")]
        Task<List<Event>> SearchEvents(string calendar, string workout_id, string challenge_id, string program_id, string meal_id, string recipe_id, string date, string date_after, string date_before, string page, string per_page);

        [Post("/v1/events")]
        [Headers("Authorization: Bearer")]
        Task<Event> CreateEvent([Body] Event newEvent);

        //Notifications
        [Get("/v1/notifications/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Notification> GetNotification(string id);

        [Put("/v1/notifications/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Notification> UpdateNotification(string id, Notification notification);

        [Delete("/v1/notifications/{id}")]
        [Headers("Authorization: Bearer")]
        Task DeleteNotification(string id);

        /// <summary>
        /// viewed is nullable, so leaving it null sends no viewed filter at all.
        /// </summary>
        [Get("/v1/notifications")]
        [Headers("Authorization: Bearer")]
        Task<List<Notification>> GetNotifications(string ids, string type, bool? viewed);

        //Programs
        [Get("/v1/programs/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Program> GetProgram(string id);

        [Get("/v1/programs")]
        [Headers("Authorization: Bearer")]
        Task<List<Program>> GetPrograms(string ids);

        //Kudos
        [Get("/v1/{entity}/{entity_id}/kudos")]
        [Headers("Authorization: Bearer")]
        Task<Kudo> GetKudo(string entity, string entity_id);

        [Delete("/v1/{entity}/{entity_id}/kudos")]
        [Headers("Authorization: Bearer")]
        Task DeleteKudo(string entity, string entity_id);

        /// <summary>
        /// Posts no body, so the entity pair alone names what is being given kudos. DeleteKudo
        /// removes it by the same pair.
        /// </summary>
        [Post("/v1/{entity}/{entity_id}/kudos")]
        [Headers("Authorization: Bearer")]
        Task<Kudo> CreateKudo(string entity, string entity_id);

        //Recipes
        [Get("/v1/recipes/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Recipe> GetRecipe(string id);

        [Get("/v1/recipes")]
        [Headers("Authorization: Bearer")]
        Task<List<Recipe>> GetRecipes(string ids);

        //Health Score
        [Get("/v1/health_score")]
        [Headers("Authorization: Bearer")]
        Task<HealthScore> GetHealthScore();

        //Challenges
        [Get("/v1/challenges/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Challenge> GetChallenge(string id);

        /// <summary>
        /// Because public is a C# keyword, the parameter is spelled Public, and that spelling is
        /// the query key Refit sends. The type filter is a nullable Challenge.ChallengeCategory.
        /// </summary>
        [Get("/v1/challenges")]
        [Headers("Authorization: Bearer")]
        Task<List<Challenge>> GetChallenges(string ids, bool? created, bool? Public, string workout_id, Challenge.ChallengeCategory? type);

        [Post("/v1/challenges")]
        [Headers("Authorization: Bearer")]
        Task<Challenge> CreateChallenge([Body] Challenge challenge);

        [Get("/v1/challenges/{id}/users/{user_id}")]
        [Headers("Authorization: Bearer")]
        Task<ChallengeUser> GetChallengeUser(string id, string user_id);

        /// <summary>
        /// The ChallengeUser body is paired with two path ids, the challenge and the user.
        /// </summary>
        [Put("/v1/challenges/{id}/users/{user_id}")]
        [Headers("Authorization: Bearer")]
        Task<ChallengeUser> UpdateChallengeUser([Body] ChallengeUser challengeUser, string id, string user_id);

        [Get("/v1/challenges/{id}/users")]
        [Headers("Authorization: Bearer")]
        Task<List<ChallengeUser>> GetChallengeUsers(string id);

        [Post("/v1/challenges/{id}/users")]
        [Headers("Authorization: Bearer")]
        Task<ChallengeUser> CreateChallengeUsers([Body] ChallengeUser challengeUser, string id);

        /// <summary>
        /// time is an optional int query value on the statuses list.
        /// </summary>
        [Get("/v1/challenges/{id}/statuses")]
        [Headers("Authorization: Bearer")]
        Task<List<ChallengeStatus>> GetChallengeStatus(string id, int? time);

        [Post("/v1/challenges/{id}/statuses")]
        [Headers("Authorization: Bearer")]
        Task<ChallengeStatus> CreateChallengeStatus([Body] ChallengeStatus status, string id);

        /// <summary>
        /// Takes the same optional filter set as GetWorkoutStandings, applied to a challenge.
        /// </summary>
        [Get("/v1/challenges/{id}/standings")]
        [Headers("Authorization: Bearer")]
        Task<List<ChallengeStandings>> GetChallengeStandings(string id, string gender, string group, string equipment, int? min_age, int? max_age);

        [Get("/v1/consoles/{software_number}")]
        [Headers("Authorization: Bearer")]
        Task<ConsoleSpecs> GetConsoleSpecs(int software_number);

        /// <summary>
        /// All four filters are optional query values, and workout_based is a nullable bool.
        /// </summary>
        [Get("/v1/me/stats")]
        [Headers("Authorization: Bearer")]
        Task<UserStats> GetUserStats(long? before, long? after, string activity_log_type, bool? workout_based);

        /// <summary>
        /// size is a query value next to the user id in the path.
        /// </summary>
        [Get("/v1/users/{id}/image")]
        [Headers("Authorization: Bearer")]
        Task<UserProfileImage> GetProfileImage(string id, string size);

        [Delete("/v1/users/{id}/image")]
        [Headers("Authorization: Bearer")]
        Task DeleteProfileImage(string id);

        [Get("/v1/users/{id}/nutritional_stats")]
        [Headers("Authorization: Bearer")]
        Task<NutririonalStats> GetNutritionalStats(string id, long? before, long? after);

        [Get("/v1/consoles/{software_number}/update")]
        [Headers("Authorization: Bearer")]
        Task<ConsoleUpdates> GetConsoleUpdates(int software_number);

        /// <summary>
        /// The console, firmware and brainboard update lookups use the Basic marker and are keyed
        /// by software number or, for firmware, a version string in the path.
        /// </summary>
        [Get("/v1/console-apps-updates/{software_number}")]
        [Headers("Authorization: Basic")]
        Task<ConsoleAppsUpdates> GetConsoleAppsUpdates(int software_number);

        [Get("/v1/android_firmware_update/{version}")]
        [Headers("Authorization: Basic")]
        Task<AndroidFirmwareUpdate> GetAndroidFirmwareUpdate(string version);

        [Get("/v1/brainboard-updates/{software_number}")]
        [Headers("Authorization: Basic")]
        Task<BrainboardUpdate> GetBrainboardUpdates(int software_number);

        [Get("/v1/street_view_points/{workout_id}")]
        [Headers("Authorization: Basic")]
        Task<StreetViewPoints> GetStreetViewPoints(string workout_id);

        [Get("/v1/audio_clips/{id}")]
        [Headers("Authorization: Bearer")]
        Task<AudioClip> GetAudioClip(string id);

        [Get("/v1/meals/{id}")]
        [Headers("Authorization: Bearer")]
        Task<Meal> GetMeal(string id);

        [Get("/v1/meals")]
        [Headers("Authorization: Bearer")]
        Task<List<Meal>> GetMeals();

        [Get("/v1/audio_clips")]
        [Headers("Authorization: Bearer")]
        Task<List<AudioClip>> GetAudioClips(string ids);

        /// <summary>
        /// Console workouts and featured content are read with the Basic marker by software number.
        /// </summary>
        [Get("/v1/consoles/{softwareNumber}/workouts")]
        [Headers("Authorization: Basic")]
        Task<ConsoleWorkouts> GetConsoleWorkouts(int softwareNumber);

        [Get("/v1/equipment-featured-content/{softwareNumber}")]
        [Headers("Authorization: Basic")]
        Task<List<EquipmentFeaturedContent>> GetEquipmentFeaturedContent(int softwareNumber);

        /// <summary>
        /// Neither the create nor the delete call sends a body, so the entity pair alone names the
        /// favorited item.
        /// </summary>
        [Post("/v1/{entity}/{entity_id}/user_favorites")]
        [Headers("Authorization: Bearer")]
        Task<Favorite.CreateFavoriteResponse> CreateFavorite(string entity, string entity_id);

        [Delete("/v1/{entity}/{entity_id}/user_favorites")]
        [Headers("Authorization: Bearer")]
        Task DeleteFavorite(string entity, string entity_id);

        /// <summary>
        /// page and per_page are non-nullable ints, so both are always sent, while not_type may be
        /// left null.
        /// </summary>
        [Get("/v1/workouts/user_favorites")]
        [Headers("Authorization: Bearer")]
        Task<List<Workout>> GetWorkoutFavorites(int page, int per_page, string not_type);

        /// <summary>
        /// GetWorkoutGroups shares this path and adds a trainer query value. This call sends none.
        /// </summary>
        [Get("/v1/workout_groups")]
        [Headers("Authorization: Basic")]
        Task<List<WorkoutGroup>> GetAllWorkoutGroups();

        [Get("/v1/workout_groups/{id}")]
        [Headers("Authorization: Basic")]
        Task<WorkoutGroup> GetWorkoutGroup(string id);

        [Get("/v1/workout_groups")]
        [Headers("Authorization: Basic")]
        Task<List<WorkoutGroup>> GetWorkoutGroups(string trainer);

        /// <summary>
        /// Reads a trainer by path id with the Basic marker.
        /// </summary>
        [Get("/v1/trainers/{id}")]
        [Headers("Authorization: Basic")]
        Task<Trainer> GetTrainer(string id);
    }
}
