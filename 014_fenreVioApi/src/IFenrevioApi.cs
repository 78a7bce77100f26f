using fenreVio.Api.DataObjects;
using Refit;
using System.Threading.Tasks;
using System.Collections.Generic;
using Event = fenreVio.Api.DataObjects.Event;
using Goal = fenreVio.Api.DataObjects.Goal;
using Trainer = fenreVio.Api.DataObjects.Trainer;

namespace fenreVio.Api
{
    [Headers ("User-Agent: Shire")]
	public interface IFenrevioApi
	{
        #region Oauth

        /// <summary>
        /// Performs the username/password Oauth flow looking for a valid access token
        /// </summary>
        /// <param name="authTokenRequest">Credentials used to verify the user</param>
        /// <returns>A token if it was successfull that is used to perform HTTP requests</returns>
        [Post("/oauth/token")]
        Task<AuthToken> AuthPasswordFlow(AuthTokenRequest authTokenRequest);

        /// <summary>
        /// Performs the provider Oauth flow looking for a valid access token
        /// </summary>
        /// <param name="authTokenRequest">Credentials used to verify the user using an external provider</param>
        /// <returns>A token if it was successfull that is used to perform HTTP requests</returns>
        [Post("/oauth/token")]
        Task<AuthToken> AuthProviderFlow(ThirdPartyAuthTokenRequest authTokenRequest);

        /// <summary>
        /// Attempts to refresh the users access token using the users refresh token
        /// </summary>
        /// <param name="refreshTokenRequest">Class used to request a new token with previous refresh token</param>
        /// <returns>A token if it was successfull that is used to perform HTTP requests</returns>
        [Post("/oauth/token")]
        Task<AuthToken> RefreshToken(RefreshTokenRequest refreshTokenRequest);

        #endregion

        #region Users

        /// <summary>
        /// Creates a user with the specified information.
        /// </summary>
        /// <returns>the newly created user</returns>
        /// <param name="user">class of user info to be created</param>
        [Post("/v1/users")]
        [Headers ("Authorization: Basic")]
        Task<User> CreateUser([Body(BodySerializationMethod.Serialized)]User user);


        /// <summary>
        /// Retrieves the Profile for the Current User
        /// </summary>
        /// <returns>the user class of the users profile</returns>
        [Get ("/v1/me")]
        [Headers ("Authorization: Bearer")]
        Task<User> Me();


        /// <summary>
        /// Retrieves a specified user
        /// </summary>
        /// <returns>the user class of the retrieved user</returns>
        [Get ("/v1/users/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<User> GetUser(string id);


        /// <summary>
        /// Updates the specified user's account.
        /// </summary>
        /// <returns>Updated user</returns>
        /// <param name="id">ID of the user to be updated</param>
        /// <param name="user">class of user info to be updated</param>
        [Put("/v1/users/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<User> UpdateUser(string id, [Body(BodySerializationMethod.Serialized)]User user);


        /// <summary>
        /// Deletes the specified user's account.
        /// </summary>
        /// <returns>Marks the user as delted on the server</returns>
        /// <param name="id">ID of the user to be deleted</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/users/{id}")]
        Task DeleteUser(string id);


        /// <summary>
        /// retrieves basic user info of users.
        /// </summary>
        /// <returns>user info for specific users</returns>
        /// <param name="id">ID of users to be retrieved</param>
        /// <param name="query">optional name to search by</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/users/{id}/lookup")]
        Task<UserList> GetUserList(string id, string query);


        /// <summary>
        /// Retrieves a users settings info.
        /// </summary>
        /// <returns>Users settings info</returns>
        /// <param name="id">ID of the user to be retrieved</param>
        [Get("/v1/users/{id}/settings")]
        [Headers ("Authorization: Bearer")]
        Task<UserSettings> GetUserSettings(string id);


        /// <summary>
        /// Updates a users settings info.
        /// </summary>
        /// <returns>Users settings</returns>
        /// <param name="id">ID of the user to be updated</param>
        /// <param name="settings">settings info to be updated</param>
        [Put("/v1/users/{id}/settings")]
        [Headers ("Authorization: Bearer")]
        Task<UserSettings> UpdateUserSettings(string id, [Body(BodySerializationMethod.Serialized)]UserSettings settings);


        /// <summary>
        /// Retrieves the specified users preferences.
        /// </summary>
        /// <returns>Users preferences info</returns>
        /// <param name="id">ID of the user ad</param>
        [Get("/v1/users/{id}/preferences")]
        [Headers ("Authorization: Bearer")]
        Task<UserPreferences> GetUserPreferences(string id);


        /// <summary>
        /// Changes a users preferences.
        /// </summary>
        /// <returns>Users preferences info</returns>
        /// <param name="id">ID of the user to be updated</param>
        /// <param name="preferences">preferences info to be changed</param>
        [Put("/v1/users/{id}/preferences")]
        [Headers ("Authorization: Bearer")]
        Task<UserPreferences> UpdateUserPreferences(string id, [Body(BodySerializationMethod.Serialized)]UserPreferences preferences);


        /// <summary>
        /// Get following info.
        /// </summary>
        /// <returns>users following info</returns>
        /// <param name="id">ID of user to retrieve</param>
        [Get("/v1/users/{id}/following")]
        [Headers ("Authorization: Bearer")]
        Task<UserFollowing> GetUsersThatUserFollows(string id);


        /// <summary>
        /// Starts following a specified users account.
        /// </summary>
        /// <returns>new folowing request</returns>
        /// <param name="id">ID of the user requesting</param>
        /// <param name="following_id">User ID requested to follow</param>
        [Put("/v1/users/{id}/following/{following_id}")]
        [Headers("Authorization: Bearer")]
        Task<UserFollowing> StartFollowingUser(string id, string following_id);


        /// <summary>
        /// Stops follows a specified users account.
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="id">ID of the user requesting</param>
        /// <param name="following_id">User ID to be unfollowed</param>
        [Delete("/v1/users/{id}/following/{following_id}")]
        [Headers("Authorization: Bearer")]
        Task StopFollowingUser(string id, string following_id);


        /// <summary>
        /// Get Followers of user
        /// </summary>
        /// <returns>List of follow requests or followers</returns>
        /// <param name="id">User ID to be searched for followers</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/users/{id}/followers/?/?")]
        Task<UserFollowers> GetFollowingUsers(string id);


        /// <summary>
        /// Accepts or Denys a follow request
        /// </summary>
        /// <returns>class containing outcome of accept/deny</returns>
        /// <param name="id">ID of user that has follower</param>
        /// <param name="follower_id">follower requesting to follow user</param>
        /// <param name="response">accepted/denied/blocked</param>
        [Put("/v1/users/{id}/followers/{follower_id}/{response}")]
        [Headers("Authorization: Bearer")]
        Task<UserFollowers> DenyFollowerRequest(string id, string follower_id, string response);


        /// <summary>
        /// Blocks/Removes Followers
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="id">ID of user whos has follower</param>
        /// <param name="follower_id">Follower to be blocked/removed</param>
        [Delete("/v1/users/{id}/followers/{follower_id}?/?")]
        [Headers("Authorization: Bearer")]
        Task DeleteFollowingUser(string id, string follower_id);


        /// <summary>
        /// Creates an invitiation for the secondary user
        /// </summary>
        /// <returns>task</returns>
        /// <param name="id">primary user Id</param>
        /// <param name="secondary_id">secondary user id</param>
        /// <param name="invite">user list to link with account</param>
        [Put("/v1/users/{id}/secondary/invitations/{secondary_id}")]
        [Headers("Authorization: Bearer")]
        Task InviteSecondaryUser(string id, string secondary_id, [Body(BodySerializationMethod.Serialized)]UserInvite invite);

        /// <summary>
        /// Accepts or declines an invitiation for the secondary user
        /// </summary>
        /// <returns>task</returns>
        /// <param name="id">secondary user Id</param>
        /// <param name="primary_id">Id to be linked</param>
        /// <param name="response">accepted or declined</param>
        [Put("/v1/users/{id}/secondary/response/{primary_id}")]
        [Headers("Authorization: Bearer")]
        Task RespondSecondaryUser(string id, string primary_id, [Body(BodySerializationMethod.Serialized)]UserInviteResponse response);


        /// <summary>
        /// Gets the secondary users of the primary user
        /// </summary>
        /// <returns>list of secondary users</returns>
        /// <param name="id">primary user id</param>
        [Get("/v1/users/{id}/secondary")]
        [Headers("Authorization: Bearer")]
        Task<List<UserInvitedUser>> GetSecondaryUsersOfPrimary(string id);


        /// <summary>
        /// Returns information about the secondary users primary
        /// </summary>
        /// <returns>primary user for secondary</returns>
        /// <param name="id">secondary user Id</param>
        [Get("/v1/users/{id}/primary")]
        [Headers("Authorization: Bearer")]
        Task<UserInvitedUser> GetPrimaryUserOfSecondary(string id);


        /// <summary>
        /// Removes the secondary user from the users
        /// </summary>
        /// <returns>task</returns>
        /// <param name="id">primary user id</param>
        /// <param name="secondary_id">secondary user id</param>
        [Headers("Authorization: Bearer")]
        [Delete("/v1/users/{id}/secondary/{secondary_id}")]
        Task RemoveSecondaryUserOfPrimary(string id, string secondary_id);


        /// <summary>
        /// Removes an invitation to a secondary user
        /// </summary>
        /// <param name="id">primary user id</param>
        /// <param name="secondary_id">secondary user id</param>
        [Delete("/v1/users/{id}/secondary/invitations/{secondary_id}")]
        [Headers("Authorization: Bearer")]
        Task RevokeSecondaryUserInvitation(string id, string secondary_id);


        /// <summary>
        /// Gets the list of secondary users
        /// </summary>
        /// <returns>List of secondary users sent invites to for a user</returns>
        /// <param name="id">primary User Id</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/users/{id}/secondary/invitations")]
        Task<List<UserInvitedUser>> GetSecondaryInvitesOfPrimaryUser(string id);


        /// <summary>
        /// Removes an linked secondary user from a primary user
        /// </summary>
        /// <returns>Task</returns>
        /// <param name="id">the linked secondary user id</param>
        [Headers("Authorization: Bearer")]
        [Delete("/v1/users/{id}/link")]
        Task UnlinkPrimaryFromSecondary(string id);


        /// <summary>
        /// Retrieves an existing user.
        /// </summary>
        /// <returns>Existing user</returns>
        /// <param name="type">Type of search</param>
        /// <param name="value">Value to test upon</param>
        [Get("/v1/users/exists/{type}/{value}")]
        [Headers ("Authorization: Basic")]
        Task<UserPreferences> UserExists(string type, string value);


        /// <summary>
        /// Retrieves the specified users billing info.
        /// </summary>
        /// <returns>Billing info.</returns>
        /// <param name="id">ID of user to be retrieved</param>
        [Get("/v1/users/{id}/billing")]
        [Headers("Authorization: Bearer")]
        Task<UserBilling> GetUserBilling(string id);

        /// <summary>
        /// Updates the specified users billing info.
        /// </summary>
        /// <returns>Updated billing info.</returns>
        /// <param name="id">ID of user to be updated</param>
        /// <param name="billing">Billing data to be updated</param>
        [Put("/v1/users/{id}/billing")]
        [Headers("Authorization: Bearer")]
        Task<UserBilling> UpdateUserBilling(string id, [Body(BodySerializationMethod.Serialized)]UserBilling billing);


        /// <summary>
        /// Retrieves the specified users shipping info.
        /// </summary>
        /// <returns>Shipping info.</returns>
        /// <param name="id">ID of user to be retrieved</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/users/{id}/shipping")]
        Task<UserShipping> GetUserShipping(string id);


        /// <summary>
        /// Updates the specified users shipping info.
        /// </summary>
        /// <returns>Updated billing info.</returns>
        /// <param name="id">ID of user to be updated</param>
        /// <param name="shipping">Shipping data to be updated</param>
        [Put("/v1/users/{id}/shipping")]
        [Headers("Authorization: Bearer")]
        Task<UserShipping> UpdateUserShipping(string id, [Body(BodySerializationMethod.Serialized)]UserShipping shipping);


        /// <summary>
        /// Retrieves information about primary accounts invited by a user
        /// </summary>
        /// <returns>Returns a list of primary accounts the user was invited to</returns>
        /// <param name="id">ID of user to be retrieved</param>
        [Get("/v1/users/{id}/primary/invitations")]
        [Headers("Authorization: Bearer")]
        Task<List<UserInvitedUser>> GetPrimaryInvitesOfPrimaryUser(string id);


        /// <summary>
        /// Changes the users password
        /// </summary>
        /// <returns>Returns nothing</returns>
        /// <param name="id">ID of user to be updated</param>
        /// <param name="changePassword">Data required to change the password</param>
        [Headers("Authorization: Bearer")]
        [Put("/v1/users/{id}/password")]
        Task ChangeUserPassword(string id, [Body(BodySerializationMethod.Serialized)]UserPasswordChange changePassword);


        /// <summary>
        /// Sends an email to the user with instructions on how to change password
        /// </summary>
        /// <returns>Returns nothing</returns>
        /// <param name="email">Email of the user to send the change password instructions</param>
        [Post("/v1/users/forgot_password")]
        [Headers("Authorization: Basic")]
        Task RequestForgotPasswordEmail([Body(BodySerializationMethod.Serialized)]User email);


        /// <summary>
        /// Registers the users device to send push notifications to
        /// </summary>
        /// <returns>the list of devices for that user</returns>
        /// <param name="id">Users ID that is registering a device</param>
        /// <param name="device">class includeing deviceId and provider</param>
        [Put("/v1/users/{id}/register_push_notification_device")]
        [Headers("Authorization: Bearer")]
        Task<List<UserDevice>> RegisterUserDevice(string id, [Body(BodySerializationMethod.Serialized)]UserDevice device);


        /// <summary>
        /// Deregisters the users device from getting push notifications
        /// </summary>
        /// <returns>the list of devices for that user</returns>
        /// <param name="id">Users ID that is registering a device</param>
        /// <param name="device">class includeing deviceId and provider</param>
        [Put("/v1/users/{id}/deregister_push_notification_device")]
        [Headers("Authorization: Bearer")]
        Task<List<UserDevice>> DeregisterUserDevice(string id, [Body(BodySerializationMethod.Serialized)]UserDevice device);
        #endregion

        #region Workout

        /// <summary>
        /// Gets a list of available workouts for the user.
        /// </summary>
        /// <returns>A class containing the users workouts</returns>
        [Headers ("Authorization: Both")]
        [Get("/v1/workouts")]
        Task<List<Workout>> LoadWorkouts(string ids, string trim = default(string));


        /// <summary>
        /// Returns the specified workout.
        /// </summary>
        /// <returns>the specified workout</returns>
        /// <param name="id">ID of the workout to be retrieved</param>
        [Get("/v1/workouts/{id}")]
        [Headers ("Authorization: Both")]
        Task<Workout> GetWorkout(string id);


        /// <summary>
        /// Creates a workout based on specified datafile.
        /// </summary>
        /// <returns>the newly created workout</returns>
        /// <param name="workout">Data of the new workout</param>
        [Post("/v1/workouts")]
        [Headers ("Authorization: Bearer")]
        Task<Workout> CreateWorkout([Body(BodySerializationMethod.Serialized)]Workout workout);


        /// <summary>
        /// Set the rating for a workout.
        /// </summary>
        /// <returns>updated workout</returns>
        /// <param name="id">id of the workout to rate</param>
        [Headers("Authorization: Bearer")]
        [Post("/v1/workouts/{id}/ratings")]
        Task<Workout> SetWorkoutRating(string id, [Body(BodySerializationMethod.Serialized)]Rating rating);

        /// <summary>
        /// Gets the number of people who have completed a specific workout.
        /// </summary>
        /// <returns>the workout completions class</returns>
        /// <param name="id">the id number of the worksot</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/workouts/{id}/completed_count")]
        Task<CompletedCount> GetWorkoutCompletedCount(string id);


        /// <summary>
        /// Get a leaderboard for the requested worksout.
        /// </summary>
        /// <returns>list of workout that the performed</returns>
        /// <param name="id">ID of the workout</param>
        /// <param name="gender">optional gender to filter</param>
        /// <param name="group">optional group to filter</param>
        /// <param name="equipment">optinal equipment to filter</param>
        /// <param name="min_age">optional minimum age to filter</param>
        /// <param name="max_age">optional maximum age to filter</param>
        [Get("/v1/workouts/{id}/standings")]
        [Headers ("Authorization: Bearer")]
        Task<List<WorkoutStanding>> GetWorkoutStandings(string id, string gender, string group, string equipment,
            int? min_age, int? max_age);


        /// <summary>
        /// Gets a lists of workouts.
        /// </summary>
        /// <returns>a list of workouts</returns>
        /// <param name="id">ID of ListWorkout</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/list_workouts/{id}")]
        Task<ListWorkout> GetListWorkout(string id);


        /// <summary>
        /// Gets free list of workouts.
        /// </summary>
        /// <returns>a list of workouts</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/list_workouts/free_preview")]
        Task<ListWorkout> GetListWorkoutFreePreview();


        /// <summary>
        /// Gets list of workouts from the list of ids.
        /// </summary>
        /// <returns>a list of ListWorkouts</returns>
        /// <param name="ids">comma seperated ListWorkouts ids</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/list_workouts/")]
        Task<List<ListWorkout>> GetListWorkouts(string ids);


        /// <summary>
        /// Get the like and comment status of the user.
        /// </summary>
        /// <returns>class of liks and comments</returns>
        /// <param name="id">id of the list workout</param>
        [Get("/v1/list_workouts/{id}/like")]
        [Headers ("Authorization: Bearer")]
        Task<ListWorkoutLikeStatus> GetListWorkoutLikeStatus(string id);


        /// <summary>
        /// Likes a list workout.
        /// </summary>
        /// <returns>class of liks and comments</returns>
        /// <param name="id">id of the list workout</param>
        /// <param name="comment">comment to post</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/list_workouts/{id}/like")]
        Task LikeListWorkout(string id, [Body(BodySerializationMethod.Serialized)]ListWorkoutLikeComment comment);


        /// <summary>
        /// Dislikes a list workout.
        /// </summary>
        /// <returns>how many likes and comments</returns>
        /// <param name="id">id of the list workout to comment on</param>
        /// <param name="comment">comment to post</param>
        [Post("/v1/list_workouts/{id}/dislike")]
        [Headers ("Authorization: Bearer")]
        Task DislikeListWorkout(string id, [Body(BodySerializationMethod.Serialized)]ListWorkoutLikeComment comment);
        #endregion

        #region Activity

        /// <summary>
        /// Gets the comment feed
        /// </summary>
        /// <returns>List of feed items</returns>
        /// <param name="before">Return all after timestamp, in milliseconds</param>
        /// <param name="after">Return all before timestamp, in milliseconds</param>
        /// <param name="filter">Filter for a specific type</param>
        /// <param name="exclude_wearable_data">If true, excludes any wearable data from being returned</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/feed_items/community")]
        Task<List<Feed>> GetCommunityFeed(long? before, long? after, string filter, bool? exclude_wearable_data);

        /// <summary>
        /// Gets the current users feed
        /// </summary>
        /// <returns>List of feed items for the logged in user</returns>
        /// <param name="before">Return all after timestamp, in milliseconds</param>
        /// <param name="after">Return all before timestamp, in milliseconds</param>
        /// <param name="filter">Filter for a specific type</param>
        /// <param name="exclude_wearable_data">If true, excludes any wearable data from being returned</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/feed_items/profile")]
        Task<List<Feed>> GetProfileFeed(long? before, long? after, string filter, bool? exclude_wearable_data);

        /// <summary>
        /// Gets the profile feed of a user
        /// </summary>
        /// <returns>List of feed items for the logged in user</returns>
        /// <param name="id">User Id</param>
        /// <param name="before">Return all after timestamp, in milliseconds</param>
        /// <param name="after">Return all before timestamp, in milliseconds</param>
        /// <param name="filter">Filter for a specific type</param>
        /// <param name="exclude_wearable_data">If true, excludes any wearable data from being returned</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/feed_items/user_news/{id}")]
        Task<List<Feed>> GetNewsProfileFeed(string id, long? before, long? after, string filter, bool? exclude_wearable_data);


        /// <summary>
        /// Movements off all machines.
        /// </summary>
        /// <returns>Returns a single movement based on id</returns>
        /// <param name="id">Movement id</param>
        [Get("/v1/movements/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Movement> GetMovement(string id);


        /// <summary>
        /// Gets a lists of available movements.
        /// </summary>
        /// <returns>a list of movements</returns>
        /// <param name="ids">List of movement IDs - comma seperated</param>
        [Get("/v1/movements")]
        [Headers ("Authorization: Bearer")]
        Task<List<Movement>> GetMovements(string ids);
        #endregion

        #region Conversation
        /// <summary>
        /// Gets a specific conversation.
        /// </summary>
        /// <returns>the requested conversation</returns>
        /// <param name="id">id of the conversation to be retrieved</param>
        [Get("/v1/conversations/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Conversation> GetConversation(string id);


        /// <summary>
        /// Subscribes the user to the specified conversation
        /// </summary>
        /// <returns>The subscription status and the number of unviewed items in the subscribed conversations</returns>
        /// <param name="id">ID of the conversation to be subscribed</param>
        [Headers("Authorization: Bearer")]
        [Put("/v1/conversations/{id}/subscribe/")]
        Task SubscribeConversation(string id);


        /// <summary>
        /// Unsubscribes the user to the specified conversation
        /// </summary>
        /// <returns>The subscription status and the number of unviewed items in the subscribed conversations</returns>
        /// <param name="id">ID of the conversation to be unsubscribed</param>
        [Headers("Authorization: Bearer")]
        [Put("/v1/conversations/{id}/unsubscribe")]
        Task UnsubscribeConversation(string id);


        /// <summary>
        /// Gets the conversations that are viewable to the user
        /// </summary>
        /// <returns>return a list of conversations</returns>
        /// <param name="ids">IDs of conversations to be retrieved</param>
        /// <param name="subscribed">If exists and true, only retrieve subscribed conversations</param>
        /// <param name="since">If exists, return items after this UTC epoch time in milliseconds</param>
        [Get("/v1/conversations")]
        [Headers ("Authorization: Bearer")]
        Task<List<Conversation>> GetConversations(string ids, bool? subscribed, long? since);

        /// <summary>
        /// Creates a new conversation.
        /// </summary>
        /// <returns>the newly created conversation</returns>
        /// <param name="conversation">data file used to define the new conversation</param>
        [Headers("Authorization: Bearer")]
        [Post("/v1/conversations")]
        Task<Conversation> CreateConversation([Body(BodySerializationMethod.Serialized)]Conversation conversation);
        #endregion

        #region External Accounts

        /// <summary>
        /// Connects a Google Plus account
        /// </summary>
        /// <returns>A successful status</returns>
        /// <param name="code">the Google Plus code</param>
        [Get("/v1/me/connect/google_plus")]
        [Headers ("Authorization: Bearer")]
        Task ConnectUserGooglePlus(string code);


        /// <summary>
        /// Links a Facebook account with your fenreVio account
        /// </summary>
        /// <returns>A successful status </returns>
        /// <param name="token">Facebook user's token needed to make changes to account</param>

        [Put("/v1/me/connect/facebook")]
        [Headers ("Authorization: Bearer")]
        Task LinkFacebookAccount(string token);


        /// <summary>
        /// Unlinks a Facebook account with your fenreVio account
        /// </summary>
        /// <returns>A successful status </returns>

        [Put("/v1/me/disconnect/facebook")]
        [Headers ("Authorization: Bearer")]
        Task UnlinkFacebookAccount();

        #endregion

        #region Freemium API

        /// <summary>
        /// Searches the workouts based on information given.
        /// </summary>
        /// <returns>List of workouts that matched the query</returns>
        /// <param name="ids"> List of workout IDs - comma seperated</param>
        /// <param name="type">Search for workoutType</param>
        /// <param name="owner_id">Search for ownwerId users that have favorited this workout.</param>
        /// <param name="target_type">Search for targetType</param>
        /// <param name="has_geo">Search for 'with course info'</param>
        /// <param name="target_value">Search term for targeted_value key</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/workouts?trim=controls,media,geo,video_id")]
        Task<List<Workout>> SearchWorkouts(string ids, string type, string owner_id, string target_type, bool? has_geo,
            double? target_value);


        /// <summary>
        /// Gets a list of activity log types
        /// </summary>
        /// <returns>List of activity log types</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/activity_logs/types")]
        Task<List<ActivityLogType>> GetActivityLogTypes();

        /// <summary>
        /// Creates an ActivityLog
        /// </summary>
        /// <returns>the newly created activity log</returns>
        /// <param name="activityLog">data file used to define the new activity</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/activity_logs")]
        Task<ActivityLog> CreateActivityLog([Body(BodySerializationMethod.Serialized)]ActivityLog activityLog);

        /// <summary>
        /// Creates an ActivityLog for no signed-in user (client credentials)
        /// </summary>
        [Headers ("Authorization: Basic")]
        [Post("/v1/activity_logs?trim=stats")]
        Task<ActivityLog> CreateActivityLogAnonymous([Body(BodySerializationMethod.Serialized)]ActivityLog activityLog);


        /// <summary>
        /// Creates a private activity log
        /// </summary>
        /// <returns>The activity log.</returns>
        /// <param name="activityLog">Activity log.</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/activity_logs")]
        Task<ActivityLog> CreatePrivateActivityLog([Body(BodySerializationMethod.Serialized)]ActivityLog activityLog);


        /// <summary>
        /// Gets an ActivityLog
        /// </summary>
        /// <returns>Gets a single activity log based on id</returns>
        /// <param name="id">the id of the activity log</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/activity_logs/{id}")]
        Task<ActivityLog> GetActivityLog(string id);

        /// <summary>
        /// Deletes an ActivityLog
        /// </summary>
        /// <returns>Deletes a single activity log based on id</returns>
        /// <param name="id">the id of the activity log</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/activity_logs/{id}")]
        Task DeleteActivityLog(string id);

        /// <summary>
        /// Searches ActivityLogs
        /// </summary>
        /// <returns>ActivityLogs that matched the search terms</returns>
        /// <param name="before">-time in unix epoch seconds</param>
        /// <param name="after">-time in unix epoch seconds</param>
        /// <param name="type">-filter by the eventType (weight_update, nike_activity, etc)</param>
        /// <param name="workout_id">-filter by the workoutId</param>
        /// <param name="list_workout_id">-filter by the listWorkoutId</param>
        /// <param name="page">-the page to display</param>
        /// <param name="per_page">-items to display per page</param>
        /// <param name="trim">-comma delimited list of ActivityLog children to trim</param>
        /// <param name="filter_redundant">-leave out redundant logs</param>
        [Get("/v1/activity_logs")]
        [Headers ("Authorization: Bearer")]
        Task<List<ActivityLog>> SearchActivityLogs(long? before, long? after, string type, string workout_id,
            string list_workout_id, string page, string per_page, string trim, bool filter_redundant);


        /// <summary>
        /// Stores the sleep data
        /// </summary>
        /// <returns>List of non-wearable sleep logs</returns>
        /// <param name="activityLog">List of Activity logs including the start_time and end_time of each sleep period</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/activity_logs/sleep")]
        Task<List<ActivityLog>> StoreSleepData([Body(BodySerializationMethod.Serialized)] SleepData activityLog);


        /// <summary>
        /// Gets a single food.
        /// </summary>
        /// <returns>the food class</returns>
        /// <param name="id">id of the food retrieve</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/foods/{id}")]
        Task<Food> GetFood(string id);


        /// <summary>
        /// Creates a meal
        /// </summary>
        /// <returns>creates a food clas</returns>
        /// <param name="food">creates a food clas</param>
        [Post("/v1/foods")]
        [Headers ("Authorization: Bearer")]
        Task<Food> CreateFood([Body(BodySerializationMethod.Serialized)]Food food);


        /// <summary>
        /// Creates a food from calories and will auto match
        /// </summary>
        /// <returns>the newly matched food</returns>
        /// <param name="food">data file used to define the new food</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/foods/calories")]
        Task<Food> CreateFoodFromCalories([Body(BodySerializationMethod.Serialized)]Food food);


        /// <summary>
        /// Gets a shoe log.
        /// </summary>
        /// <returns>the specified shoe log model</returns>
        /// <param name="id">id of the shoe log</param>
        [Get("/v1/shoe_logs/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<ShoeLog> GetShoeLog(string id);


        /// <summary>
        /// Deletes a shoe log.
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="id">id of the shoe log</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/shoe_logs/{id}")]
        Task DeleteShoeLog(string id);


        /// <summary>
        /// Gets the users shoe logs.
        /// </summary>
        /// <returns>a shoe logs class</returns>
        /// <param name="before">[optional] Displays shoe logs made before the specified timestamp</param>
        /// <param name="after">[optional] Displays shoe logs made after the specified timestamp</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/shoe_logs")]
        Task<List<ShoeLog>> GetShoeLogs(long? before, long? after);


        /// <summary>
        /// Create a Shoe Log.
        /// </summary>
        /// <returns>the created shoe log</returns>
        /// <param name="shoeLog">Shoe log to create based on file</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/shoe_logs")]
        Task<ShoeLog> CreateShoeLog([Body(BodySerializationMethod.Serialized)]ShoeLog shoeLog);

        #endregion

        #region Small Endpoints

        /// <summary>
        /// Gets the users goal data
        /// </summary>
        /// <returns>a list of goal data</returns>
        [Headers("Authorization: Bearer")]
        [Get("/v1/daily_goal")]
        Task<List<DailyGoal>> GetDailyGoals();


        /// <summary>
        /// Updates the daily goals
        /// </summary>
        /// <returns>a list of goal data</returns>
        [Put("/v1/daily_goal")]
        [Headers ("Authorization: Bearer")]
        Task<List<DailyGoal>> SetDailyGoals([Body(BodySerializationMethod.Serialized)] Goal goal);


        /// <summary>
        /// Gets the global standings.
        /// </summary>
        /// <returns>Global user standings data</returns>
        /// <param name="window">[optional] Should be a comma delimited combination of of day,week,month and all - default is all</param>
        /// <param name="category">[optional] Should be cal,mi,km, strides, steps - default is strides</param>
        [Get("/v1/standings")]
        [Headers ("Authorization: Bearer")]
        Task<UserStandings> GetUserStandings(string window, string category);

        /// <summary>
        /// Adds an android membership for the user.
        /// </summary>
        /// <returns>the inappPurchase data</returns>
        /// <param name="androidMembership">the android membership purchase data</param>
        [Headers("Authorization: Bearer")]
        [Post("/v1/in_app_purchases/android/memberships")]
        Task<InAppPurchaseAndroid> PurchaseAndroidMembership([Body(BodySerializationMethod.Serialized)] InAppPurchaseAndroid androidMembership);

        /// <summary>
        /// Verify Purchase on Android
        /// </summary>
        /// <returns>the inappPurchase data</returns>
        /// <param name="androidUser">the android purchase data to verify</param>
        [Post("/v1/in_app_purchases/android/user")]
        [Headers ("Authorization: Bearer")]
        Task<string> MakePurchaseAndroid([Body(BodySerializationMethod.Serialized)] InAppPurchaseAndroid androidUser);

        /// <summary>
        /// Adds an ios membership for the user.
        /// </summary>
        /// <returns>the inappPurchase data</returns>
        /// <param name="iosMembership">the ios membership purchase data</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/in_app_purchases/ios/memberships")]
        Task<InAppPurchaseIos> PurchaseIosMembership([Body(BodySerializationMethod.Serialized)] InAppPurchaseIos iosMembership);


        /// <summary>
        /// Verify purchase on iOS
        /// </summary>
        /// <returns>Successfully purchased the membership</returns>
        /// <param name="iosUser">the ios purchase data to verify</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/in_app_purchases/ios/user")]
        Task<string> MakePurchaseIos([Body(BodySerializationMethod.Serialized)] InAppPurchaseIos iosUser);

        /// <summary>
        /// Checks if the user has renewed his membership
        /// </summary>
        /// <returns>Successfully renewed membership</returns>
        [Get("/v1/in_app_purchases/check_renewal")]
        [Headers("Authorization: Bearer")]
        Task<string> CheckRenewal();

        /// <summary>
        /// Get the workout of the day.
        /// </summary>
        /// <returns>The workout of the day.</returns>
        /// <param name="type">[required] Type of day the workout needs to be for (Phone/Tablet)</param>
        /// <param name="softwareNumber">[required] Software number of the users equipment</param>
        [Headers("Authorization: Both")]
        [Get("/v1/workout_of_the_day/{type}/{softwareNumber}")]
        Task<WorkoutOfTheDay> GetWorkoutOfTheDay(string type, int softwareNumber);


        /// <summary>
        /// Get the full 6 day workout of the day history.
        /// </summary>
        /// <returns>List of 6 previous days workout of the day.</returns>
        /// <param name="type">[required] Type of day the workout needs to be for (Phone/Tablet)</param>
        /// <param name="softwareNumber">[required] Software number of the users equipment</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/workout_of_the_day/history/{type}/{softwareNumber}")]
        Task<List<WorkoutOfTheDay>> GetWorkoutOfTheDayHistory(string type, int softwareNumber);


        /// <summary>
        /// Get the workout of the day.
        /// </summary>
        /// <returns>The workout of the day.</returns>
        /// <param name="type">[required] Type of day the workout needs to be for (Phone/Tablet)</param>
        /// <param name="softwareNumber">[required] Software number of the equipment that will be outputtting the mp4.</param>
        [Headers("Authorization: Both")]
        [Get("/v1/workout_of_the_day/coach_plus/{type}/{softwareNumber}")]
        Task<WorkoutOfTheDayCoachPlus> GetWorkoutOfTheDayCoachPlus(string type, int softwareNumber);


        /// <summary>
        /// Gets the current users geo IP address
        /// </summary>
        /// <returns>Returns a class of Geographical data, longitude and latitude</returns>
        /// <param name="Ip">IP address of User. If null it will use the incoming ip address</param>
        [Get("/v1/geo_ip/{IP}")]
        [Headers ("Authorization: Bearer")]
        Task<GeoIp> GetGeoIp(string Ip);
        #endregion

        #region User Equipments
        /// <summary>
        /// Gets the users equipment.
        /// </summary>
        /// <returns>Returns user equipments.</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/user_equipments/")]
        Task<List<UserEquipment>> GetUserEquipment();


        /// <summary>
        /// Creates the user equipment.
        /// </summary>
        /// <returns>the created user equipment</returns>
        /// <param name="equipment">user equipment to be created</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/user_equipments")]
        Task<UserEquipment> CreateOrUpdateUserEquipment(UserEquipment equipment);


        /// <summary>
        /// Deletes the user equipment.
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="id">ID of the userEquipment to be deleted</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/user_equipments/{id}")]
        Task DeleteUserEquipment(string id);

        #endregion

        #region Calorie Targets

        /// <summary>
        /// Gets the users calorie target.
        /// </summary>
        /// <returns>The users calorie target class</returns>
        /// <param name="id">ID of the user</param>
        [Get("/v1/users/{id}/calorie_targets")]
        [Headers("Authorization: Bearer")]
        Task<CalorieTargets> GetCalorieTargets(string id);
        #endregion

        #region Recommendations

        /// <summary>
        /// Gets a list of programs from the list of ids.
        /// </summary>
        /// <returns>a list of ListWorkouts</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/recommendations/list_workouts")]
        Task<List<ListWorkout>> GetListWorkoutRecommendations();

        /// <summary>
        /// Get the workout recommendations
        /// </summary>
        /// <returns>a class containing the recommendations</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/recommendations/workouts")]
        Task<string> GetWorkoutRecommendations();

        /// <summary>
        /// Get the sleep recommendations
        /// </summary>
        /// <returns>a class containing the recommendations</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/recommendations/sleep")]
        Task<RecommendationSleep> GetSleepRecommendations();

        /// <summary>
        /// Get activity recommendations
        /// </summary>
        /// <returns>a class containing the recommendations</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/recommendations/activity")]
        Task<RecommendationActivity> GetActivityRecommendations();

        /// <summary>
        /// Get the calorie goal recommendations.
        /// </summary>
        /// <returns>a class containing the recommendations</returns>
        /// <param name="weight">[optional] the weight of the user, if not provided the user's is used</param>
        /// <param name="target_weight_change">[optional] target_weight_change is associated with weight loss/gain goals. Values are -0.5, -1, slowLose, steadyLose, quickLose, slowGain, steadyGain</param>
        [Get("/v1/recommendations/calorie_goals")]
        [Headers ("Authorization: Bearer")]
        Task<RecommendationCalorieGoals> GetCalorieGoalRecommendations(double? weight, string target_weight_change);

        /// <summary>
        /// Get the steps recommendations.
        /// </summary>
        /// <returns>a class containing the recommendations</returns>
        [Get("/v1/recommendations/steps")]
        [Headers ("Authorization: Bearer")]
        Task<RecommendationSteps> GetStepsRecommendations();

        /// <summary>
        /// Get the water recommendations
        /// </summary>
        /// <returns>a class containing the recommendations</returns>
        [Get("/v1/recommendations/water")]
        [Headers ("Authorization: Bearer")]
        Task<RecommendationWater> GetWaterRecommendations();

        /// <summary>
        /// Gets the meals that the user missed based on macros
        /// </summary>
        /// <returns>List of meals that the user did not have</returns>
        /// <param name="calories">calories to recommend for that meal</param>
        [Get("/v1/meals/recommendations")]
        [Headers ("Authorization: Bearer")]
        Task<List<Meal>> GetMealRecommendations(int calories);

        #endregion

        #region Promo Code

        /// <summary>
        /// Retrieves a promo code using its code
        /// </summary>
        /// <returns>PromoCode object</returns>
        /// <param name="code">Promo code to retrieve</param>
        [Headers ("Authorization: Basic")]
        [Get("/v1/promo_codes/{code}")]
        Task<PromoCode> RetrievePromoCode(string code);

        #endregion

        #region Store

        /// <summary>
        /// Gets a single store item.
        /// </summary>
        /// <returns>a class of the store item</returns>
        /// <param name="id">id of the store item</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/store_items/{id}")]
        Task<StoreItem> GetStoreItem(string id);

        /// <summary>
        /// Gets a specified order.
        /// </summary>
        /// <returns>a class of the order</returns>
        /// <param name="id">ID of the specified order</param>
        [Get("/v1/orders/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Order> GetOrder(string id);

        /// <summary>
        /// Gets a all users orders
        /// </summary>
        /// <returns>list of a private orders</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/orders/")]
        Task<List<Order>> GetOrders();


        /// <summary>
        /// Creates a new order for the user
        /// </summary>
        /// <returns>the created order</returns>
        /// <param name="order">The cart: items and promo code</param>
        [Post("/v1/orders/")]
        [Headers ("Authorization: Bearer")]
        Task<Order> CreateOrder([Body(BodySerializationMethod.Serialized)] Order.Cart order);


        /// <summary>
        /// Creates an order that charged in-app.
        /// </summary>
        /// <returns>the specific orders</returns>
        /// <param name="id">ID of the order that needs charged.</param>
        [Post("/v1/orders/{id}/charge")]
        [Headers ("Authorization: Bearer")]
        Task<Order> ChargeOrder(string id);

        /// <summary>
        /// Gets info about an Equipment User
        /// </summary>
        /// <returns>the equipment allocated to the user</returns>
        /// <param name="id">ID of an equipment user</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/equipment_users/{id}")]
        Task<EquipmentUser> GetEquipmentUser(string id);


        /// <summary>
        /// Update info about an Equipment User
        /// </summary>
        /// <returns>udated equipment to the user</returns>
        /// <param name="id">ID of an equipment user</param>
        /// <param name="equipmentUser">the partial equipment to be updated</param>
        [Put("/v1/equipment_users/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<EquipmentUser> UpdateEquipmentUser([Body(BodySerializationMethod.Serialized)] EquipmentUser equipmentUser, string id);

        /// <summary>
        /// Link a user to their equipment
        /// </summary>
        /// <returns>Udated equipment to the user</returns>
        /// <param name="equipmentUser">the partial equipment to be updated</param>
        [Post("/v1/equipment_users")]
        [Headers ("Authorization: Basic")]
        Task<EquipmentUser> RegisterEquipmentUser([Body(BodySerializationMethod.Serialized)] EquipmentUser equipmentUser);
        #endregion

        #region RockMyRun

        /// <summary>
        /// Get the full list of rock my run playlists for the month. If the user is not a rock my run member, only free rock my run playlists are sent in the response
        /// </summary>
        /// <returns>list of rockmyrun playlists</returns>
        [Headers("Authorization: Bearer")]
        [Get("/v1/rock_my_run/free_playlists")]
        Task<RockMyRunPlaylist> GetRockMyRunFreePlaylists();


        /// <summary>
        /// Gets the rockmyrun usage
        /// </summary>
        /// <returns>the user usage for a specific month</returns>
        /// <param name="year">the year to search for usages.</param>
        /// <param name="month">the month to search for usages.</param>
        [Get("/v1/rock_my_run/usages/{year}/{month}")]
        [Headers("Authorization: Bearer")]
        Task<RockMyRunUsage> GetRockMyRunUsage(int year, int month);

        /// <summary>
        /// Gets the rockmyrun usages
        /// </summary>
        /// <returns>the list of the users usages for a specific month</returns>
        /// <param name="year">the year to search for usages.</param>
        /// <param name="month">the month to search for usages.</param>
        [Get("/v1/rock_my_run/usages")]
        [Headers("Authorization: Bearer")]
        Task<List<RockMyRunUsage>> GetRockMyRunUsages(int year, int month);

        /// <summary>
        /// Creates or completes an rock my run, selects the playlist that will be played next
        /// </summary>
        /// <returns>the updated users rockMyRun usage</returns>
        /// <param name="year">the year to set the usage to.</param>
        /// <param name="month">the month to set the usage to.</param>
        /// <param name="rockMyRun">the partial rockmyrun to update.</param>
        [Put("/v1/rock_my_run/usages/{year}/{month}")]
        [Headers("Authorization: Bearer")]
        Task<RockMyRunUsage> UpdateRockMyRunUsage(int year, int month, [Body(BodySerializationMethod.Serialized)] RockMyRunUsage rockMyRun);
        #endregion

        #region ShopOrders

        /// <summary>
        /// Creates a shop order.
        /// </summary>
        /// <returns>the newly created shop order</returns>
        /// <param name="shopOrder">the shop order to create</param>
        [Post("/v1/shop_orders")]
        [Headers ("Authorization: Bearer" )]
        Task<ShopOrder> CreateShopOrder([Body(BodySerializationMethod.Serialized)] ShopOrder shopOrder);

        /// <summary>
        /// Gets a list of shop items available.
        /// </summary>
        /// <returns>List of available shop items.</returns>
        /// <param name="category">allows to search for category type, like app.</param>
        /// <param name="accountType">allows you to search by favorited, owned, etc.</param>
        /// <param name="mainAccountMembership">type of membership ios or android</param>
        /// <param name="ids">allows you to specifiy a list of id.s</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/store_items/")]
        Task<List<StoreItem>> GetStoreItems(string category, string accountType, string mainAccountMembership, string ids);


        /// <summary>
        /// Gets a list of embedded skus used to communicate with equipment to determine appropriate workouts
        /// </summary>
        /// <returns>List of embedded skus.</returns>
        [Headers ("Authorization: Basic")]
        [Get("/v1/embedded_sku")]
        Task<List<StoreItem>> GetEmbeddedSkus();
        #endregion

        #region UserLogs
        /// <summary>
        /// Creates a user log
        /// </summary>
        /// <returns>The newly created user log with ID</returns>
        /// <param name="userLog">The user log to create</param>
        [Headers("Authorization: Bearer")]
        [Post("/v1/user_logs")]
        Task<UserLog> CreateUserLog([Body(BodySerializationMethod.Serialized)] UserLog userLog);


        /// <summary>
        /// Gets a specific user log.
        /// </summary>
        /// <returns>The user log identified by the id</returns>
        /// <param name="id">ID of the user log to retrieve</param>
        [Get("/v1/user_logs/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<UserLog> GetUserLog(string id);

        /// <summary>
        /// Deletes a specific user log
        /// </summary>
        /// <returns>The specified user log</returns>
        /// <param name="id">ID of the user log to delete</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/user_logs/{id}")]
        Task DeleteUserLog(string id);

        /// <summary>
        /// Gets the user logs.
        /// </summary>
        /// <returns>The user logs that match the query</returns>
        /// <param name="before">Timestamp in seconds</param>
        /// <param name="after">Timestamp in seconds</param>
        /// <param name="type">Type of log history</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/user_logs")]
        Task<List<UserLog>> SearchUserLogs(long? before, long? after, string type);
        #endregion

        #region Comments

        /// <summary>
        /// Gets the specified comment.
        /// </summary>
        /// <returns>The comment that matches the comment id</returns>
        /// <param name="comment_id">the id of the comment</param>
        /// <param name="entity">has to be either activity_log or event they are the related entities to comments</param>
        /// <param name="entity_id">the id of the related entity</param>
        [Headers("Authorization: Bearer")]
        [Get("/v1/{entity}/{entity_id}/comments/{comment_id}")]
        Task<Comment> GetComment(string entity, string entity_id, string comment_id);


        /// <summary>
        /// Creates the comment.
        /// </summary>
        /// <returns>The comment.</returns>
        /// <param name="comment">Comment to create</param>
        /// <param name="entity">has to be either activity_log or event</param>
        /// <param name="entity_id">the id of the activity log or event to comment on</param>
        [Headers("Authorization: Bearer", "Content-Type: application/json")]
        [Post("/v1/{entity}/{entity_id}/comments")]
        Task<Comment> CreateComment([Body(BodySerializationMethod.Serialized)] Comment comment, string entity, string entity_id);

        /// <summary>
        /// Deletes the specified comment.
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="entity">has to be either activity_log or event</param>
        /// <param name="comment_id">comment id to delete</param>
        /// <param name="entity_id">the id of the activity log or event to delete the comment from</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/{entity}/{entity_id}/comments/{comment_id}")]
        Task DeleteComment(string entity, string entity_id, string comment_id);

        /// <summary>
        /// Gets the comments of the specified event or activity.
        /// </summary>
        /// <returns>The list of comments</returns>
        /// <param name="entity">can be activity_log or event</param>
        /// <param name="entity_id">the id of the activity log or event to get the comments of</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/{entity}/{entity_id}/comments")]
        Task<List<Comment>> GetComments(string entity, string entity_id);

        /// <summary>
        /// Gets the bulk of comments based on the selected relatedId.
        /// </summary>
        /// <returns>Dictionary of comments</returns>
        /// <param name="related_ids">ids comma delimited, considered as events or activity log ids</param>
        [Get("/v1/comment/bulk")]
        [Headers ("Authorization: Bearer")]
        Task<Dictionary<string, List<Comment>>> GetBulkComments(string related_ids);
        #endregion

        #region Events
        /// <summary>
        /// Retrieves the specified event.
        /// </summary>
        /// <returns>The event</returns>
        /// <param name="id">Event ID to get</param>
        [Get("/v1/events/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Event> GetEvent(string id);


        /// <summary>
        /// Deletes the specified event.
        /// </summary>
        /// <returns>The event</returns>
        /// <param name="id">Event ID to delete</param>
        [Delete("/v1/events/{id}")]
        [Headers ("Authorization: Bearer")]
        Task DeleteEvent(string id);


        /// <summary>
        /// Updates the specified event.
        /// </summary>
        /// <returns>The updated event</returns>
        /// <param name="id">Event ID to update</param>
        /// <param name="updateEvent">partial event information to update</param>
        [Headers ("Authorization: Bearer")]
        [Put("/v1/events/{id}")]
        Task<Event> UpdateEvent(string id, [Body(BodySerializationMethod.Serialized)]Event updateEvent);


        /// <summary>
        /// Retrieves events that are viewable by the user
        /// </summary>
        /// <returns>a list of events</returns>
        /// <param name="calendar">either -Training, Nutrition, or any calendar the user has stored</param>
        /// <param name="workout_id">Filter by the specified workoutId</param>
        /// <param name="page">the page to access</param>
        /// <param name="date">Get only events on specified date of the format YYYY-mm-dd eg. 2014-01-18.</param>
        /// <param name="date_after">Filter event after this time (can be used with date_before), in YYYY-MM-dd hh:mm:ss</param>
        /// <param name="date_before">Filter events before this time (can be used with date_after), in YYYY-MM-dd hh:mm:ss</param>
        /// <param name="challenge_id">Filter by challenge id</param>
        /// <param name="per_page">the amount of events to fetch per page</param>
        /// <param name="program_id">Filter by program_id</param>
        /// <param name="meal_id">Filter by meal_id</param>
        /// <param name="recipe_id">Filter by recipe_id</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/events")]
        Task<List<Event>> SearchEvents(string calendar, string workout_id, string challenge_id, string program_id, string meal_id,
            string recipe_id, string date, string date_after, string date_before, string page, string per_page);


        /// <summary>
        /// Creates the event.
        /// </summary>
        /// <returns>The event.</returns>
        /// <param name="newEvent">event data file used to create the event</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/events")]
        Task<Event> CreateEvent([Body(BodySerializationMethod.Serialized)]Event newEvent);
        #endregion

        #region Notifications

        /// <summary>
        /// Gets the notification.
        /// </summary>
        /// <returns>The notification.</returns>
        /// <param name="id">notifications id</param>
        [Get("/v1/notifications/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Notification> GetNotification(string id);


        /// <summary>
        /// Updates the notification.
        /// </summary>
        /// <returns>the updated notification</returns>
        /// <param name="id">notifications id</param>
        /// <param name="notification">notification data file to update</param>
        [Headers ("Authorization: Bearer")]
        [Put("/v1/notifications/{id}")]
        Task<Notification> UpdateNotification(string id, Notification notification);


        /// <summary>
        /// Deletes the specifed user's notification.
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="id">notification ID of notification to be deleted</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/notifications/{id}")]
        Task DeleteNotification(string id);

        /// <summary>
        /// Retrieves a users notifications
        /// </summary>
        /// <returns>returns a list of filtered users notifications</returns>
        /// <param name="type">is the notification type:like or friend_request</param>
        /// <param name="viewed">allows the ios apps to only load unseen notificaitons</param>
        [Get("/v1/notifications")]
        [Headers ("Authorization: Bearer")]
        Task<List<Notification>> GetNotifications(string ids, string type, bool? viewed);
        #endregion

        #region Programs

        /// <summary>
        /// Gets a lists of programs from the list of ids.
        /// </summary>
        /// <returns>a list of Programs</returns>
        /// <param name="id">A unique program id</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/programs/{id}")]
        Task<Program> GetProgram(string id);


        /// <summary>
        /// Gets a lists of programs from the list of ids.
        /// </summary>
        /// <returns>a list of Programs</returns>
        /// <param name="ids">List of IDs comma seperated</param>
        /// <param name="type">A unique type.  If type is specified then id will not be returned</param>
        [Get("/v1/programs")]
        [Headers ("Authorization: Bearer")]
        Task<List<Program>> GetPrograms(string ids, string type);
        #endregion

        #region Kudos

        /// <summary>
        /// Get the current users kudo
        /// </summary>
        /// <returns>the kudo for the user</returns>
        /// <param name="entity">activity_log or event</param>
        /// <param name="entity_id">Id of entity</param>
        [Get("/v1/{entity}/{entity_id}/kudos")]
        [Headers ("Authorization: Bearer")]
        Task<Kudo> GetKudo(string entity, string entity_id);


        /// <summary>
        /// Delete the kudo for the user
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="entity">activity_log or event</param>
        /// <param name="entity_id">Id of entity</param>
        [Delete("/v1/{entity}/{entity_id}/kudos")]
        [Headers ("Authorization: Bearer")]
        Task DeleteKudo(string entity, string entity_id);


        /// <summary>
        /// Adds a kudo to the current user
        /// </summary>
        /// <returns>success</returns>
        /// <param name="entity">activity_log or event</param>
        /// <param name="entity_id">Id of entity</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/{entity}/{entity_id}/kudos")]
        Task<Kudo> CreateKudo(string entity, string entity_id);
        #endregion

        #region Recipes
        /// <summary>
        /// Gets the recipe.
        /// </summary>
        /// <returns>the single recipe</returns>
        /// <param name="id">id of the recipe</param>
        [Get("/v1/recipes/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Recipe> GetRecipe(string id);

        /// <summary>
        /// Gets a list of recipes from the list of ids.
        /// </summary>
        /// <returns>a list of Recipes</returns>
        /// <param name="ids">ids a comma separated list of recipe IDs</param>
        [Get("/v1/recipes")]
        [Headers ("Authorization: Bearer")]
        Task<List<Recipe>> GetRecipes(string ids);
        #endregion

        #region Health Score
        /// <summary>
        /// Gets the users health score.
        /// </summary>
        /// <returns>health score for the user</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/health_score")]
        Task<HealthScore> GetHealthScore();
        #endregion

        #region Challenges
        /// <summary>
        /// Gets the specified challenge.
        /// </summary>
        /// <returns>The matching challenge</returns>
        /// <param name="id">challenge id</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/challenges/{id}")]
        Task<Challenge> GetChallenge(string id);


        /// <summary>
        /// Gets the list of Challenges for the user matching the criteria in the URL.
        /// </summary>
        /// <returns>all challenges matching the query</returns>
        /// <param name="ids">csv challenge ids</param>
        /// <param name="created">Filter by created</param>
        /// <param name="Public">if exists and true include public challenges</param>
        /// <param name="workout_id">filter by the workout_id</param>
        /// <param name="type">is the challenge category: list, location, time, segment, or snapshot</param>
        [Get("/v1/challenges")]
        [Headers ("Authorization: Bearer")]
        Task<List<Challenge>> GetChallenges(string ids, bool? created, bool? Public, string workout_id, Challenge.ChallengeCategory? type);


        /// <summary>
        /// Creates a challenge for the current user
        /// </summary>
        /// <returns>the created challenge</returns>
        /// <param name="challenge">the challenge to create</param>
        [Post("/v1/challenges")]
        [Headers ("Authorization: Bearer")]
        Task<Challenge> CreateChallenge([Body(BodySerializationMethod.Serialized)] Challenge challenge);

        /// <summary>
        /// Gets a single challenge users.
        /// </summary>
        /// <returns>the challenge users assosiated with the ids</returns>
        /// <param name="id">the challenge to lookup</param>
        /// <param name="user_id">the user id to lookup</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/challenges/{id}/users/{user_id}")]
        Task<ChallengeUser> GetChallengeUser(string id, string user_id);


        /// <summary>
        /// Updates the challenge users.
        /// </summary>
        /// <returns>sets the deadlines</returns>
        /// <param name="challengeUser">the partial user to update</param>
        /// <param name="id">the id of the challenge to update</param>
        /// <param name="user_id">the id of the user to update</param>
        [Put("/v1/challenges/{id}/users/{user_id}")]
        [Headers ("Authorization: Bearer")]
        Task<ChallengeUser> UpdateChallengeUser([Body(BodySerializationMethod.Serialized)] ChallengeUser challengeUser, string id, string user_id);


        /// <summary>
        /// Gets the challenge users.
        /// </summary>
        /// <returns>a list of the participants in the challenge</returns>
        /// <param name="id">the challenge to lookup</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/challenges/{id}/users")]
        Task<List<ChallengeUser>> GetChallengeUsers(string id);

        /// <summary>
        /// Creates a user challenge.
        /// </summary>
        /// <returns>sets the deadline</returns>
        /// <param name="challengeUser">the user to update</param>
        /// <param name="id">the id of the challenge to update</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/challenges/{id}/users")]
        Task<ChallengeUser> CreateChallengeUsers([Body(BodySerializationMethod.Serialized)] ChallengeUser challengeUser, string id);

        /// <summary>
        /// Gets the statuses of the challenge.
        /// </summary>
        /// <returns>a list of status of the users in the challenge</returns>
        /// <param name="id">the id of the challenge</param>
        /// <param name="time">a timestamp in milliseconds since the epoch, if supplied return statuses after this time</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/challenges/{id}/statuses")]
        Task<List<ChallengeStatus>> GetChallengeStatus(string id, long? time);


        /// <summary>
        /// Creates a challenge status.
        /// </summary>
        /// <returns>the updated status</returns>
        /// <param name="status">status to update</param>
        /// <param name="id">the id of the challenge</param>
        [Post("/v1/challenges/{id}/statuses")]
        [Headers ("Authorization: Bearer")]
        Task<ChallengeStatus> CreateChallengeStatus([Body(BodySerializationMethod.Serialized)] ChallengeStatus status, string id);


        /// <summary>
        /// Get the standings of a challenge.
        /// </summary>
        /// <returns>a list of challenge standings</returns>
        /// <param name="id">the challenge to lookup</param>
        /// <param name="gender">[optional] filter by gender</param>
        /// <param name="group">[optional] filter by group</param>
        /// <param name="equipment">[optional] filter by equipment</param>
        /// <param name="min_age">[optional] filter by minimum age</param>
        /// <param name="max_age">[optional] filter by maximum age</param>
        [Get("/v1/challenges/{id}/standings")]
        [Headers ("Authorization: Bearer")]
        Task<List<ChallengeStandings>> GetChallengeStandings(string id, string gender, string group, string equipment,
            int? min_age, int? max_age);
        #endregion

        #region Other
        /// <summary>
        /// Gets the console specification for the console identified by the softwareNumber
        /// </summary>
        /// <returns>the console specification</returns>
        /// <param name="software_number">Software number of the console to retrieve</param>
        [Get("/v1/consoles/{software_number}")]
        [Headers ("Authorization: Bearer")]
        Task<ConsoleSpecs> GetConsoleSpecs(int software_number);


        /// <summary>
        /// Gets the aggregated stats for a user
        /// </summary>
        /// <returns>The stats for the current user </returns>
        /// <param name="after">Return records after this timestamp in unix epoch seconds format</param>
        /// <param name="before">Return records before this timestamp in unix epoch seconds format</param>
        /// <param name="activity_log_type">Name of activity log e.g.; fenrevio_manual, create_workout</param>
        /// <param name="workout_based">If true will not show manual workout logs</param>
        [Get("/v1/me/stats")]
        [Headers ("Authorization: Bearer")]
        Task<UserStats> GetUserStats(long? before, long? after, string activity_log_type, bool? workout_based);

        /// <summary>
        /// The same stats as GetUserStats, as the JSON text the server sends.
        /// </summary>
        [Get("/v1/me/stats")]
        [Headers ("Authorization: Bearer")]
        Task<string> GetUserStatsString(long? before, long? after, string activity_log_type, bool? workout_based);

        #region User Images
        /// <summary>
        /// Gets the profile image.
        /// </summary>
        /// <returns>the profile image url</returns>
        /// <param name="id">User ID</param>
        /// <param name="size">optinal size of the image</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/users/{id}/image")]
        Task<UserProfileImage> GetProfileImage(string id, string size);


        /// <summary>
        /// Delete the profile image.
        /// </summary>
        /// <returns>nothing</returns>
        /// <param name="id">ID of the user image to remove</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/users/{id}/image")]
        Task DeleteProfileImage(string id);

        #endregion

        /// <summary>
        /// Gets the nutritional stats by user
        /// </summary>
        /// <returns>nutritional stats of the users foods</returns>
        /// <param name="after">Return records after this timestamp in unix epoch seconds format</param>
        /// <param name="before">Return records before this timestamp in unix epoch seconds format</param>
        /// <param name="id">ID of user</param>
        [Get("/v1/users/{id}/nutritional_stats")]
        [Headers ("Authorization: Bearer")]
        Task<NutririonalStats> GetNutritionalStats(string id, long? before, long? after);


        /// <summary>
        /// Gets the software updates for the current specified version.
        /// </summary>
        /// <returns>The software version to upgrade to.</returns>
        /// <param name="software_number">A software id specified in the device that this request is being made from</param>
        [Get("/v1/consoles/{software_number}/update")]
        [Headers ("Authorization: Bearer")]
        Task<ConsoleUpdates> GetConsoleUpdates(int software_number);


        /// <summary>
        /// Gets the apps updates for the current specified software version
        /// </summary>
        /// <returns>Returns which apps need to be upgraded for a specific software version</returns>
        /// <param name="software_number">A software id specified in the device that this request is being made from</param>
        [Get("/v1/console-apps-updates/{software_number}")]
        [Headers ("Authorization: Basic")]
        Task<ConsoleAppsUpdates> GetConsoleAppsUpdates(int software_number);


        /// <summary>
        /// Provides the current available firmware updated for the android tablet.
        /// </summary>
        /// <returns>Android tablet device firmware file.</returns>
        /// <param name="version">Current version number of the Android software.</param>
        [Headers ("Authorization: Basic")]
        [Get("/v1/android_firmware_update/{version}")]
        Task<AndroidFirmwareUpdate> GetAndroidFirmwareUpdate(string version);


        /// <summary>
        /// Gets the brainboard updates
        /// </summary>
        /// <returns>Current brainboard firmware data file for the equipment</returns>
        /// <param name="software_number">A software id specified in the device that this request is being made from</param>
        [Headers ("Authorization: Basic")]
        [Get("/v1/brainboard-updates/{software_number}")]
        Task<BrainboardUpdate> GetBrainboardUpdates(int software_number);

        /// <summary>
        /// Retrieves the street view video points class.
        /// </summary>
        /// <returns>returns street view points based in workout if it has geo properties</returns>
        /// <param name="workout_id">workout id to retrieve street view points from.</param>
        [Get("/v1/street_view_points/{workout_id}")]
        [Headers ("Authorization: Basic")]
        Task<StreetViewPoints> GetStreetViewPoints(string workout_id);

        #region Medias

        /// <summary>
        /// Gets the specified video.
        /// </summary>
        /// <returns>The video</returns>
        /// <param name="id">id of the video</param>
        [Get("/v1/videos/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Video> GetVideo(string id);


        /// <summary>
        /// Gets a single AudioClip.
        /// </summary>
        /// <returns>an audio clip class</returns>
        /// <param name="id">id of the audio clip</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/audio_clips/{id}")]
        Task<AudioClip> GetAudioClip(string id);
        #endregion

        #region Meals


        /// <summary>
        /// Gets a single meal.
        /// </summary>
        /// <returns>a single meal class</returns>
        /// <param name="id">id of the meal</param>
        [Get("/v1/meals/{id}")]
        [Headers ("Authorization: Bearer")]
        Task<Meal> GetMeal(string id);


        /// <summary>
        /// Gets the users list of meals
        /// </summary>
        /// <returns>a list of meals for the user</returns>
        [Get("/v1/meals")]
        [Headers ("Authorization: Bearer")]
        Task<List<Meal>> GetMeals();
        #endregion

        /// <summary>
        /// Retreives the audio clips specified in the query
        /// </summary>
        /// <returns>List of audio clips.</returns>
        /// <param name="ids">Comma sepearted Ids to retrieve.</param>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/audio_clips")]
        Task<List<AudioClip>> GetAudioClips(string ids);

        /// <summary>
        /// Gets the workouts applicable for the equipment id.
        /// </summary>
        /// <returns>List of workoutIds that the software can utilize.</returns>
        /// <param name="softwareNumber">A software id specified in the device that this request is being made from</param>
        [Get("/v1/consoles/{softwareNumber}/workouts")]
        [Headers ("Authorization: Basic")]
        Task<ConsoleWorkouts> GetConsoleWorkouts(int softwareNumber);


        /// <summary>
        /// Gets the equipment featured content of software number.
        /// </summary>
        /// <returns>List of featured content specced for the software version trying to retrieve the data.</returns>
        /// <param name="softwareNumber">A software id specified in the device that this request is being made from</param>
        [Get("/v1/equipment-featured-content/{softwareNumber}")]
        [Headers ("Authorization: Basic")]
        Task<List<EquipmentFeaturedContent>> GetEquipmentFeaturedContent(int softwareNumber);

        #endregion

        #region Favorites System


        /// <summary>
        /// Favorites any workout or list workout
        /// </summary>
        /// <returns>CreateFavoriteResponse containing favorited response id.</returns>
        /// <param name="entity">[required] offers workouts, list_workouts, purchases as what is type of an entity can be favorited</param>
        /// <param name="entity_id">[required] What ever has been entity ID has to be addressed</param>
        [Headers ("Authorization: Bearer")]
        [Post("/v1/{entity}/{entity_id}/user_favorites")]
        Task<Favorite.CreateFavoriteResponse> CreateFavorite(string entity, string entity_id);


        /// <summary>
        /// Removes a favorite.
        /// </summary>
        /// <returns>Removes a favorite from the user</returns>
        /// <param name="entity">[required] offers workouts, list_workouts, purchases as what is type of an entity can be favorited.</param>
        /// <param name="entity_id">[required] What ever has been entity ID has to be addressed.</param>
        [Headers ("Authorization: Bearer")]
        [Delete("/v1/{entity}/{entity_id}/user_favorites")]
        Task DeleteFavorite(string entity, string entity_id);


        /// <summary>
        /// Get the users favorite workouts
        /// </summary>
        /// <returns>List of workouts favorited by the user</returns>
        [Headers ("Authorization: Bearer")]
        [Get("/v1/workouts/user_favorites")]
        Task<List<Workout>> GetWorkoutFavorites(int page, int per_page, string not_type);
        #endregion

        #region Workout Groups

        /// <summary>
        /// Gets all workout groups.
        /// </summary>
        /// <returns>a list of workout groups</returns>
        [Get("/v1/workout_groups")]
        [Headers ("Authorization: Basic")]
        Task<List<WorkoutGroup>> GetAllWorkoutGroups();

        /// <summary>
        /// Gets the specific workout group.
        /// </summary>
        /// <returns>a list of workout groups</returns>
        /// <param name="id">A unique workout group id.</param>
        [Get("/v1/workout_groups/{id}")]
        [Headers ("Authorization: Basic")]
        Task<WorkoutGroup> GetWorkoutGroup(string id);


        /// <summary>
        /// Gets the workout groups for the selected trainer.
        /// </summary>
        /// <returns>a list of workout groups filtered by trainer</returns>
        /// <param name="trainer">[optional] Will return the workout groups for the selected trainer</param>
        [Get("/v1/workout_groups")]
        [Headers ("Authorization: Basic")]
        Task<List<WorkoutGroup>> GetWorkoutGroups(string trainer);
        #endregion

        #region Trainers

        /// <summary>
        /// Gets a trainer.
        /// </summary>
        /// <returns>a specific trainer</returns>
        /// <param name="id">A unique trainer uuid</param>
        [Headers ("Authorization: Basic")]
        [Get("/v1/trainers/{id}")]
        Task<Trainer> GetTrainer(string id);
        #endregion
	}
}
