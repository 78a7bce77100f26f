// The stand-in server's data: the seed file's accounts, consoles, workouts and service accounts,
// plus what requests add (tokens, tickets, changed settings). Kept in memory while the server runs.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace ApiServer
{
    public class Store
    {
        public readonly object Gate = new object();
        public JsonObject Seed { get; private set; }
        public int TokenExpiresIn { get; private set; }

        /// <summary>access token -> (user id, expiry); refresh token -> user id.</summary>
        readonly Dictionary<string, (string UserId, DateTimeOffset ExpiresAt)> accessTokens = new();
        readonly Dictionary<string, string> refreshTokens = new();
        readonly Dictionary<string, DateTimeOffset> videoTokens = new();
        public readonly List<JsonObject> Tickets = new();
        int nextTicketId;
        /// <summary>workout id -> (user id -> stars), as users rated them.</summary>
        readonly Dictionary<string, Dictionary<string, int>> ratings = new();
        /// <summary>The activity logs posted, in order.</summary>
        public readonly List<JsonObject> ActivityLogs = new();
        int nextLogId = 1;
        /// <summary>The crash reports the crash-report service was sent, in order.</summary>
        public readonly List<JsonObject> CrashReports = new();
        /// <summary>The analytics messages (identify, alias, screen, track) the tracking API was sent, in order.</summary>
        public readonly List<JsonObject> AnalyticsMessages = new();
        /// <summary>The card type codes (001 Visa ... 004 Discover) of the payments the card gateway was sent, in order.</summary>
        public readonly List<string> CardTypes = new();
        /// <summary>user id -> the (entity, id) pairs the user marked as favourites, in the order marked.</summary>
        readonly Dictionary<string, List<(string Entity, string Id)>> favorites = new();

        public static Store Load(string seedPath, string tokenExpiresIn)
        {
            seedPath ??= Path.Combine(AppContext.BaseDirectory, "seed.json");
            var seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
            var store = new Store
            {
                Seed = seed,
                TokenExpiresIn = tokenExpiresIn != null ? int.Parse(tokenExpiresIn) : (int?)seed["token_expires_in"] ?? 7200,
                nextTicketId = (int?)seed["zendesk"]?["first_ticket_id"] ?? 1,
            };
            // the users' earlier logs (a history to open), before those posted
            store.ActivityLogs.AddRange(seed["activity_logs"]?.AsArray().Select(l => l.DeepClone().AsObject()) ?? Enumerable.Empty<JsonObject>());
            return store;
        }

        public IEnumerable<JsonObject> Users => Seed["users"].AsArray().Select(u => u.AsObject());

        public JsonObject User(string id) => Users.FirstOrDefault(u => (string)u["id"] == id);

        /// <summary>A user by user name or e-mail, compared without case.</summary>
        public JsonObject UserByLogin(string login)
            => Users.FirstOrDefault(u => string.Equals((string)u["username"], login, StringComparison.OrdinalIgnoreCase)
                                      || string.Equals((string)u["email"], login, StringComparison.OrdinalIgnoreCase));

        public bool IsClient(string id, string secret, string list = "clients", JsonNode under = null)
            // compared joined, as Basic carries them: the app's client id holds a colon, so a Basic header splits elsewhere
            => (under ?? Seed)[list].AsArray().Any(c => (string)c["client_id"] + ":" + (string)c["client_secret"] == id + ":" + secret);

        public bool IsClientCredentials(string idColonSecret)
            => Seed["clients"].AsArray().Any(c => $"{c["client_id"]}:{c["client_secret"]}" == idColonSecret);

        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();

        public JsonObject IssueToken(string userId)
        {
            lock (Gate)
            {
                var access = NewToken();
                var refresh = NewToken();
                accessTokens[access] = (userId, DateTimeOffset.UtcNow.AddSeconds(TokenExpiresIn));
                refreshTokens[refresh] = userId;
                return new JsonObject
                {
                    ["access_token"] = access,
                    ["refresh_token"] = refresh,
                    ["token_type"] = "bearer",
                    ["expires_in"] = TokenExpiresIn,
                };
            }
        }

        /// <summary>Trades a refresh token (used once) for a new pair; null when it is unknown.</summary>
        public JsonObject Refresh(string refreshToken)
        {
            lock (Gate)
            {
                if (refreshToken == null || !refreshTokens.Remove(refreshToken, out var userId))
                    return null;
                return IssueToken(userId);
            }
        }

        /// <summary>The user an unexpired access token belongs to, else null.</summary>
        public JsonObject UserForToken(string accessToken)
        {
            lock (Gate)
            {
                if (accessToken != null && accessTokens.TryGetValue(accessToken, out var t) && t.ExpiresAt > DateTimeOffset.UtcNow)
                    return User(t.UserId);
                return null;
            }
        }

        public JsonObject IssueVideoToken()
        {
            var expiresIn = (int?)Seed["brightcove"]["token_expires_in"] ?? 300;
            lock (Gate)
            {
                var token = NewToken();
                videoTokens[token] = DateTimeOffset.UtcNow.AddSeconds(expiresIn);
                return new JsonObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = expiresIn };
            }
        }

        public bool IsVideoToken(string token)
        {
            lock (Gate)
                return token != null && videoTokens.TryGetValue(token, out var expiresAt) && expiresAt > DateTimeOffset.UtcNow;
        }

        public JsonObject AddTicket(JsonObject request)
        {
            lock (Gate)
            {
                request["id"] = nextTicketId++;
                request["status"] = "new";
                request["created_at"] = DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                Tickets.Add(request);
                return request;
            }
        }
    
        public JsonObject Workout(string id) => Seed["workouts"].AsArray().FirstOrDefault(w => (string)w["id"] == id)?.AsObject();

        /// <summary>A copy of the workout with its ratings: average, count and the asking user's own stars.</summary>
        public JsonObject WorkoutWithRatings(JsonObject workout, string userId)
        {
            var o = workout.DeepClone().AsObject();
            lock (Gate)
            {
                ratings.TryGetValue((string)o["id"], out var byUser);
                o["ratings"] = new JsonObject
                {
                    ["average"] = byUser?.Count > 0 ? byUser.Values.Average() : 0,
                    ["count"] = byUser?.Count ?? 0,
                    ["current_user"] = userId != null && byUser != null && byUser.TryGetValue(userId, out var own) ? own : null,
                };
            }
            return o;
        }

        /// <summary>A user's rating of a workout; a later one replaces it.</summary>
        public void Rate(string workoutId, string userId, int stars)
        {
            lock (Gate)
            {
                if (!ratings.TryGetValue(workoutId, out var byUser))
                    ratings[workoutId] = byUser = new Dictionary<string, int>();
                byUser[userId] = stars;
            }
        }

        /// <summary>Keeps a posted activity log under a new id, as the user's (null: anonymous).</summary>
        public JsonObject AddActivityLog(JsonObject log, string userId)
        {
            lock (Gate)
            {
                // A log with no workout of its own (a manual workout) gets one that the API makes for it, whose id the app
                // then reads back from the created log (BaseLogScreenViewModel.UploadActivityLog).
                if (string.IsNullOrEmpty((string)log["workout_id"]))
                {
                    var workout = new JsonObject { ["id"] = $"w-log-{nextLogId}", ["title"] = (string)log["title"] ?? "Manual Workout",
                        ["type"] = log["type"]?.DeepClone(), ["target_type"] = "seconds", ["target_value"] = ((long?)log["duration"] ?? 0) / 1000 };
                    Seed["workouts"].AsArray().Add(workout);
                    log["workout_id"] = (string)workout["id"];
                }
                log["id"] = $"log-{nextLogId++}";
                log["user_id"] = userId;
                ActivityLogs.Add(log);
                return log;
            }
        }

        public JsonObject ActivityLog(string id)
        {
            lock (Gate)
                return ActivityLogs.FirstOrDefault(l => (string)l["id"] == id);
        }

        public bool RemoveActivityLog(JsonObject log)
        {
            lock (Gate)
                return ActivityLogs.Remove(log);
        }

        /// <summary>A user's totals over the logs posted since after (epoch ms) and up to before, of the types given
        /// (none: all), only those of a workout when workoutBased.</summary>
        public JsonObject Stats(string userId, long? before, long? after, string[] types, bool workoutBased)
        {
            lock (Gate)
            {
                var logs = ActivityLogs.Where(l => (string)l["user_id"] == userId
                        && (after == null || Millis(l["start"]) >= after) && (before == null || Millis(l["start"]) <= before)
                        && (types.Length == 0 || types.Contains((string)l["type"]))
                        && (!workoutBased || !string.IsNullOrEmpty((string)l["workout_id"]))).ToList();
                double Sum(string field) => logs.Sum(l => (double?)l["summary"]?[field] ?? 0);
                var bpm = logs.Select(l => (double?)l["summary"]?["average_bpm"] ?? 0).Where(b => b > 0).ToList();
                var duration = logs.Sum(l => (long?)l["duration"] ?? 0);
                return new JsonObject
                {
                    ["user_id"] = userId,
                    ["calories"] = Sum("total_calories"),
                    ["meters"] = Sum("total_meters"),
                    ["elevation_gain"] = Sum("total_elevation_gain"),
                    ["duration"] = duration,
                    ["active_time"] = duration,
                    ["activity_log_count"] = logs.Count,
                    ["average_heart_rate"] = bpm.Count > 0 ? bpm.Average() : 0,
                    ["max_hear_rate"] = logs.Select(l => (double?)l["summary"]?["max_bpm"] ?? 0).DefaultIfEmpty(0).Max(),
                };
            }
        }

        /// <summary>A log's time as the seed holds it (epoch milliseconds), as the app posts it (those milliseconds as a string) or as a date string.</summary>
        static long Millis(JsonNode time) => time is not JsonValue v ? 0 : v.TryGetValue(out long ms) ? ms
            : v.TryGetValue(out string text) && long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out ms) ? ms
            : v.TryGetValue(out text) && DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var t) ? t.ToUnixTimeMilliseconds() : 0;

        /// <summary>How many logs were posted for a workout.</summary>
        public int CompletedCount(string workoutId)
        {
            lock (Gate)
                return ActivityLogs.Count(l => (string)l["workout_id"] == workoutId);
        }
    
        /// <summary>Marks a favourite; false when it already is one.</summary>
        public bool AddFavorite(string userId, string entity, string id)
        {
            lock (Gate)
            {
                if (!favorites.TryGetValue(userId, out var list))
                    favorites[userId] = list = new List<(string, string)>();
                if (list.Contains((entity, id)))
                    return false;
                list.Add((entity, id));
                return true;
            }
        }

        public bool RemoveFavorite(string userId, string entity, string id)
        {
            lock (Gate)
                return favorites.TryGetValue(userId, out var list) && list.Remove((entity, id));
        }

        /// <summary>Family accounts: the invitations a primary user sent (pending until the invited user answers) and the
        /// accepted links, each (primary id, secondary id, when, epoch ms).</summary>
        readonly List<(string Primary, string Secondary, long Date)> invitations = new();
        readonly List<(string Primary, string Secondary, long Date)> secondaryLinks = new();

        public List<(string Primary, string Secondary, long Date)> Invitations(Func<(string Primary, string Secondary, long Date), bool> which)
        {
            lock (Gate)
                return invitations.Where(which).ToList();
        }

        public List<(string Primary, string Secondary, long Date)> Links(Func<(string Primary, string Secondary, long Date), bool> which)
        {
            lock (Gate)
                return secondaryLinks.Where(which).ToList();
        }

        /// <summary>A primary's invitation of another user (by id or login): null when taken, else the error.</summary>
        public string Invite(string primaryId, string secondaryId)
        {
            lock (Gate)
            {
                if (primaryId == secondaryId)
                    return "a user cannot invite itself";
                if (secondaryLinks.Any(l => l.Secondary == secondaryId || l.Secondary == primaryId))
                    return "the user is already a secondary user";
                invitations.RemoveAll(i => i.Primary == primaryId && i.Secondary == secondaryId);
                invitations.Add((primaryId, secondaryId, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
                return null;
            }
        }

        /// <summary>The invited user's answer: approve links it to the primary; either way the invitation goes. False
        /// when there was no invitation.</summary>
        public bool Respond(string secondaryId, string primaryId, bool approve)
        {
            lock (Gate)
            {
                if (invitations.RemoveAll(i => i.Primary == primaryId && i.Secondary == secondaryId) == 0)
                    return false;
                if (approve)
                {
                    invitations.RemoveAll(i => i.Secondary == secondaryId);
                    secondaryLinks.Add((primaryId, secondaryId, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
                }
                return true;
            }
        }

        public bool RevokeInvitation(string primaryId, string secondaryId)
        {
            lock (Gate)
                return invitations.RemoveAll(i => i.Primary == primaryId && i.Secondary == secondaryId) > 0;
        }

        /// <summary>Ends a link; a null primary: the secondary's link, whichever its primary.</summary>
        public bool Unlink(string primaryId, string secondaryId)
        {
            lock (Gate)
                return secondaryLinks.RemoveAll(l => (primaryId == null || l.Primary == primaryId) && l.Secondary == secondaryId) > 0;
        }

        /// <summary>The ids of a user's favourites of one entity, in the order marked.</summary>
        public List<string> Favorites(string userId, string entity)
        {
            lock (Gate)
                return favorites.TryGetValue(userId, out var list) ? list.Where(f => f.Entity == entity).Select(f => f.Id).ToList() : new List<string>();
        }
    }
}
