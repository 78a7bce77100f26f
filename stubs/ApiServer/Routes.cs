// The stand-in server's routes: OAuth tokens, the signed-in user, other users, family accounts (secondary users), user settings and preferences,
// console workout lists, workouts with ratings, favourites, activity logs, store items (membership plans), firmware updates (the product API), heart-rate
// settings (the pulse service), linked apps (the third-party adapter), workouts and
// workout videos and videos (the gateway's workout and video services); helpdesk tickets under /zendesk, analytics under /segment, video token
// and sources under /brightcove, the caller's country under /maxmind, crash reports under /raygun, the card payment
// gateway under /cybersource.
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ApiServer
{
    static class Routes
    {
        static IResult Error(int status, string error, string message)
            => Results.Json(new JsonObject { ["error"] = error, ["message"] = message }, statusCode: status);

        static AuthenticationHeaderValue Auth(HttpRequest req)
            => AuthenticationHeaderValue.TryParse(req.Headers.Authorization.ToString(), out var a) ? a : null;

        /// <summary>The decoded text of a Basic header ("id:secret"), else null.</summary>
        static string BasicText(HttpRequest req)
        {
            var a = Auth(req);
            if (a == null || !a.Scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase) || a.Parameter == null)
                return null;
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(a.Parameter));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>(id, secret) from a Basic header (split at its first colon), else null.</summary>
        static (string Id, string Secret)? Basic(HttpRequest req)
        {
            var text = BasicText(req);
            var colon = text?.IndexOf(':') ?? -1;
            return colon < 0 ? null : (text[..colon], text[(colon + 1)..]);
        }

        static string Bearer(HttpRequest req)
        {
            var a = Auth(req);
            return a != null && a.Scheme.Equals("Bearer", StringComparison.OrdinalIgnoreCase) ? a.Parameter : null;
        }

        /// <summary>A request of the product API is let in with a user's token or the app's client credentials
        /// (whose id and secret may hold colons themselves: the whole "id:secret" is compared).</summary>
        static bool ClientOrUser(HttpRequest req, Store store)
        {
            var basic = BasicText(req);
            return basic != null ? store.IsClientCredentials(basic) : store.UserForToken(Bearer(req)) != null;
        }

        static JsonObject HeartRateSettings(JsonObject user)
        {
            var resting = (int?)user["heart_rate"]?["resting_heart_rate"] ?? 60;
            // a max the user set, else the estimate from the birthday (220 - age, as the app's own), else 185
            var age = DateTime.TryParse((string)user["birthday"], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var born)
                ? DateTime.Today.Year - born.Year - (born.AddYears(DateTime.Today.Year - born.Year) > DateTime.Today ? 1 : 0) : 0;
            var max = (int?)user["heart_rate"]?["max_heart_rate"] ?? (age > 0 && age < 220 ? 220 - age : 185);
            var reserve = max - resting;
            var zones = new JsonArray();
            for (var zone = 0; zone < 5; zone++)
                zones.Add(new JsonArray(resting + (int)Math.Round(reserve * (0.5 + zone * 0.1)), resting + (int)Math.Round(reserve * (0.6 + zone * 0.1))));
            return new JsonObject
            {
                ["restingHeartRate"] = resting,
                ["maxHeartRate"] = max,
                ["heartRateReserve"] = reserve,
                ["heartRateZones"] = zones,
            };
        }

        static async Task<JsonObject> Body(HttpRequest req)
        {
            if (req.HasFormContentType)
            {
                var form = await req.ReadFormAsync();
                var o = new JsonObject();
                foreach (var f in form)
                    o[f.Key] = f.Value.ToString();
                return o;
            }
            try
            {
                return (await JsonNode.ParseAsync(req.Body))?.AsObject();
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        /// <summary>The user as /v1/me and /v1/users/{id} show it: no password, settings, preferences or workout settings.</summary>
        static JsonObject PublicUser(JsonObject user)
        {
            var o = user.DeepClone().AsObject();
            o.Remove("password");
            o.Remove("settings");
            o.Remove("preferences");
            o.Remove("workout_settings");
            return o;
        }

        /// <summary>The public user with its family account: a secondary user shares its primary's premium membership and
        /// keeps its own subscription type (the app offers a free primary, not a secondary, the upgrade).</summary>
        static JsonObject Profile(JsonObject user, Store store)
        {
            var o = PublicUser(user);
            var primary = store.Links(l => l.Secondary == (string)user["id"]).Select(l => store.User(l.Primary)).FirstOrDefault();
            o["is_secondary"] = primary != null;
            if (primary != null)
                o["premium"] = primary["premium"]?.DeepClone();
            return o;
        }

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/oauth/token", async (HttpRequest req) =>
            {
                var body = await Body(req);
                if (body == null)
                    return Error(400, "invalid_request", "a JSON or form body is required");
                var basic = Basic(req);
                var clientId = (string)body["client_id"] ?? basic?.Id;
                var clientSecret = (string)body["client_secret"] ?? basic?.Secret;
                if (!store.IsClient(clientId, clientSecret))
                    return Error(401, "invalid_client", "unknown client or wrong client secret");

                switch ((string)body["grant_type"])
                {
                    case "password":
                        var user = store.UserByLogin((string)body["username"]);
                        if (user == null || (string)user["password"] != (string)body["password"])
                            return Error(403, "invalid_grant", "Invalid username or password.");
                        return Results.Json(store.IssueToken((string)user["id"]));
                    case "refresh_token":
                        var token = store.Refresh((string)body["refresh_token"]);
                        return token == null ? Error(403, "invalid_grant", "Invalid refresh token.") : Results.Json(token);
                    default:
                        return Error(400, "unsupported_grant_type", $"grant type '{body["grant_type"]}' is not supported");
                }
            });

            app.MapGet("/v1/me", (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                return Results.Json(Profile(user, store));
            });

            // whether the user's membership was renewed: a premium membership in the data is a renewed one
            app.MapGet("/v1/in_app_purchases/check_renewal", (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                return user == null ? Error(401, "unauthorized", "a valid bearer token is required") : Results.Json((bool?)user["premium"] == true);
            });

            // the user's settings and preferences, and the gateway's workout settings (the treadmill's top speed)
            foreach (var (route, part) in new[] { ("/v1/users/{id}/settings", "settings"), ("/v1/users/{id}/preferences", "preferences"),
                                                  ("/lycan/v1/users/{id}/settings", "workout_settings") })
            {
                app.MapGet(route, (string id, HttpRequest req) =>
                {
                    var user = store.UserForToken(Bearer(req));
                    if (user == null)
                        return Error(401, "unauthorized", "a valid bearer token is required");
                    if ((string)user["id"] != id)
                        return Error(403, "forbidden", $"the {part} of another user");
                    lock (store.Gate)
                    {
                        var o = (user[part]?.DeepClone() ?? new JsonObject()).AsObject();
                        o["id"] = id;
                        // a treadmill's top speed never set is the settings list's top, 15 mph, as the account's default
                        if (part == "workout_settings" && o["max_treadmill_mps"] == null)
                            o["max_treadmill_mps"] = 6.7056;
                        return Results.Json(o);
                    }
                });

                app.MapPut(route, async (string id, HttpRequest req) =>
                {
                    var user = store.UserForToken(Bearer(req));
                    if (user == null)
                        return Error(401, "unauthorized", "a valid bearer token is required");
                    if ((string)user["id"] != id)
                        return Error(403, "forbidden", $"the {part} of another user");
                    var body = await Body(req);
                    if (body == null)
                        return Error(400, "invalid_request", "a JSON body is required");
                    lock (store.Gate)
                    {
                        var stored = user[part] as JsonObject;
                        if (stored == null)
                            user[part] = stored = new JsonObject();
                        foreach (var kv in body.ToList())
                            if (kv.Key != "id")
                                stored[kv.Key] = kv.Value?.DeepClone();
                        var o = stored.DeepClone().AsObject();
                        o["id"] = id;
                        return Results.Json(o);
                    }
                });
            }

            // Another user's public profile (a secondary user's or its primary's), for a signed-in user.
            app.MapGet("/v1/users/{id}", (string id, HttpRequest req) =>
            {
                if (store.UserForToken(Bearer(req)) == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var user = store.User(id);
                if (user == null)
                    return Error(404, "not_found", $"no user {id}");
                return Results.Json(Profile(user, store));
            });

            // The user's own profile changed (name, gender, height, weight, birthday ...); the account's own fields stay.
            app.MapPut("/v1/users/{id}", async (string id, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                if ((string)user["id"] != id)
                    return Error(403, "forbidden", "the profile of another user");
                var body = await Body(req);
                if (body == null)
                    return Error(400, "invalid_request", "a JSON body is required");
                lock (store.Gate)
                {
                    foreach (var kv in body.ToList())
                        if (!new[] { "id", "username", "email", "password", "premium", "subscription_type", "is_secondary" }.Contains(kv.Key))
                            user[kv.Key] = kv.Value?.DeepClone();
                    return Results.Json(Profile(user, store));
                }
            });

            // Whether an account has that e-mail or username (404 when none), and a password reset mail to a known e-mail
            // (with the client credentials or a user's token).
            app.MapGet("/v1/users/exists/{type}/{value}", (string type, string value, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var user = store.Users.FirstOrDefault(u => (type == "email" || type == "username") && string.Equals((string)u[type], value, StringComparison.OrdinalIgnoreCase));
                return user == null ? Error(404, "not_found", $"no user with {type} {value}") : Results.Json(new JsonObject { ["id"] = (string)user["id"] });
            });
            // A new account (the Join, with the client credentials): kept as a free user, signed in with the password given;
            // an e-mail or username an account has (as the exists check finds it) is refused.
            app.MapPost("/v1/users", async (HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var user = await Body(req);
                if (user == null)
                    return Error(400, "invalid_request", "a JSON body is required");
                if (new[] { "email", "username", "password" }.FirstOrDefault(k => string.IsNullOrWhiteSpace((string)user[k])) is { } missing)
                    return Error(422, "invalid_user", $"{missing} is required");
                lock (store.Gate)
                {
                    if (new[] { "email", "username" }.FirstOrDefault(k => store.Users.Any(u => string.Equals((string)u[k], (string)user[k], StringComparison.OrdinalIgnoreCase))) is { } taken)
                        return Error(422, "invalid_user", $"{taken} {user[taken]} is already in use");
                    user["id"] = "u" + (store.Users.Count() + 1);
                    user["subscription_type"] = "free";
                    user["premium"] = false;
                    user.Remove("is_secondary");
                    store.Seed["users"].AsArray().Add(user);
                    Console.WriteLine($"users: created {(string)user["id"]} ({(string)user["email"]}, {(string)user["username"]})");
                    return Results.Json(Profile(user, store), statusCode: 201);
                }
            });
            app.MapPost("/v1/users/forgot_password", async (HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var email = (string)(await Body(req))?["email"];
                var user = store.Users.FirstOrDefault(u => string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                    return Error(404, "not_found", $"no user with email {email}");
                Console.WriteLine($"users: password reset mail to {email} ({(string)user["id"]})");
                return Results.NoContent();
            });
            // A club's sign-up request (a club console's 'Create your account', with the client credentials): the e-mail is
            // echoed back, as the app checks it.
            app.MapPost("/club-service/v1/club-activity", async (HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var email = (string)(await Body(req))?["Email"];
                Console.WriteLine($"club: sign-up mail to {email}");
                return Results.Json(new JsonObject { ["Email"] = email });
            });

            // Family accounts: a primary user invites others (by id or e-mail), the invited user answers, the primary
            // lists and removes its secondary users and withdraws invitations; a user with no primary gets 404.
            JsonArray Listed(System.Collections.Generic.IEnumerable<(string Primary, string Secondary, long Date)> entries, bool primaries)
                => new JsonArray(entries.Select(e => (JsonNode)new JsonObject { ["user"] = primaries ? e.Primary : e.Secondary, ["date"] = e.Date }).ToArray());
            IResult OwnOnly(string id, HttpRequest req)
            {
                var caller = store.UserForToken(Bearer(req));
                if (caller == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                return (string)caller["id"] != id ? Error(403, "forbidden", "the family accounts of another user") : null;
            }
            app.MapGet("/v1/users/{id}/secondary", (string id, HttpRequest req)
                => OwnOnly(id, req) ?? Results.Json(Listed(store.Links(l => l.Primary == id), false)));
            app.MapGet("/v1/users/{id}/secondary/invitations", (string id, HttpRequest req)
                => OwnOnly(id, req) ?? Results.Json(Listed(store.Invitations(i => i.Primary == id), false)));
            app.MapGet("/v1/users/{id}/primary/invitations", (string id, HttpRequest req)
                => OwnOnly(id, req) ?? Results.Json(Listed(store.Invitations(i => i.Secondary == id), true)));
            app.MapGet("/v1/users/{id}/primary", (string id, HttpRequest req) =>
            {
                var refused = OwnOnly(id, req);
                if (refused != null)
                    return refused;
                var link = store.Links(l => l.Secondary == id).FirstOrDefault();
                return link.Primary == null ? Error(404, "not_found", "the user has no primary user")
                    : Results.Json(new JsonObject { ["user"] = link.Primary, ["date"] = link.Date });
            });
            // The users whose username or name holds the query (an invitation by username looks the user up).
            app.MapGet("/v1/users/{id}/lookup", (string id, string query, HttpRequest req) => OwnOnly(id, req) ?? Results.Json(new JsonObject
            {
                ["users"] = new JsonArray(store.Users.Where(u => new[] { "username", "firstname", "lastname" }
                        .Any(k => ((string)u[k])?.Contains(query ?? "", StringComparison.OrdinalIgnoreCase) == true))
                    .Select(u => (JsonNode)new JsonObject { ["id"] = (string)u["id"], ["username"] = (string)u["username"],
                                                            ["name"] = $"{(string)u["firstname"]} {(string)u["lastname"]}".Trim() }).ToArray()),
                ["query"] = query
            }));
            app.MapPut("/v1/users/{id}/secondary/invitations/{secondaryId}", (string id, string secondaryId, HttpRequest req) =>
            {
                var refused = OwnOnly(id, req);
                if (refused != null)
                    return refused;
                if ((string)store.User(id)["subscription_type"] != "coach-plus")
                    return Error(403, "forbidden", "the membership has no secondary users");
                var invited = store.User(secondaryId) ?? store.UserByLogin(secondaryId);
                if (invited == null)
                    return Error(404, "not_found", $"no user {secondaryId}");
                var error = store.Invite(id, (string)invited["id"]);
                return error == null ? Results.NoContent() : Error(422, "invalid_invitation", error);
            });
            app.MapPut("/v1/users/{id}/secondary/response/{primaryId}", async (string id, string primaryId, HttpRequest req) =>
            {
                var refused = OwnOnly(id, req);
                if (refused != null)
                    return refused;
                var answer = (string)(await Body(req))?["response"];
                if (answer != "approve" && answer != "deny")
                    return Error(400, "invalid_request", "the response is approve or deny");
                return store.Respond(id, primaryId, answer == "approve") ? Results.NoContent() : Error(404, "not_found", "no invitation from that user");
            });
            app.MapDelete("/v1/users/{id}/secondary/invitations/{secondaryId}", (string id, string secondaryId, HttpRequest req)
                => OwnOnly(id, req) ?? (store.RevokeInvitation(id, secondaryId) ? Results.NoContent() : Error(404, "not_found", "no such invitation")));
            app.MapDelete("/v1/users/{id}/secondary/{secondaryId}", (string id, string secondaryId, HttpRequest req)
                => OwnOnly(id, req) ?? (store.Unlink(id, secondaryId) ? Results.NoContent() : Error(404, "not_found", "no such secondary user")));
            app.MapDelete("/v1/users/{id}/link", (string id, HttpRequest req)
                => OwnOnly(id, req) ?? (store.Unlink(null, id) ? Results.NoContent() : Error(404, "not_found", "the user has no primary user")));

            app.MapGet("/v1/consoles/{software}/workouts", (string software, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var console = store.Seed["consoles"][software];
                return console == null ? Error(404, "not_found", $"no console {software}") : Results.Json(console);
            });

            // Workouts are served by the gateway's workout service (with their ratings, as the product API's).
            app.MapGet("/lycan/v1/workouts", (HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var ids = req.Query["ids"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (ids.Length == 0)
                    return Error(400, "invalid_request", "ids is required");
                if (ids.Length > 14)
                    return Error(400, "invalid_request", "at most 14 ids a request");
                // trim names fields as the service's own (camelCase) names; the stored workouts are snake_case
                var trim = req.Query["trim"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(f => string.Concat(f.Select(c => char.IsUpper(c) ? "_" + char.ToLowerInvariant(c) : c.ToString())));
                var all = store.Seed["workouts"].AsArray();
                var found = new JsonArray();
                foreach (var id in ids)
                {
                    var w = all.FirstOrDefault(x => (string)x["id"] == id);
                    if (w == null)
                        continue;
                    var o = store.WorkoutWithRatings(w.AsObject(), (string)store.UserForToken(Bearer(req))?["id"]);
                    foreach (var field in trim)
                        o.Remove(field);
                    found.Add(o);
                }
                return Results.Json(found);
            });

            // A workout the user made (a drawn route), kept under a new id while the server runs.
            app.MapPost("/lycan/v1/workouts", async (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var workout = await Body(req);
                if (workout == null || workout["controls"] is not JsonArray { Count: > 0 })
                    return Error(422, "invalid_workout", "a workout needs its controls");
                lock (store.Gate)
                {
                    workout["id"] = $"w-user-{store.Seed["workouts"].AsArray().Count + 1}";
                    workout["user_id"] = (string)user["id"];
                    store.Seed["workouts"].AsArray().Add(workout);
                }
                Console.WriteLine($"workouts: {(string)user["id"]} created {(string)workout["id"]} \"{(string)workout["title"]}\" ({workout["controls"].AsArray().Count} controls)");
                return Results.Json(workout);
            });

            app.MapGet("/lycan/v1/workouts/{id}", (string id, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var w = store.Workout(id);
                return w == null ? Error(404, "not_found", $"no workout {id}") : Results.Json(store.WorkoutWithRatings(w, (string)store.UserForToken(Bearer(req))?["id"]));
            });

            // A user's favourite workouts (a page of them, without those of the type not_type); marking and unmarking one.
            app.MapGet("/v1/workouts/user_favorites", (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                int page = int.TryParse(req.Query["page"], out var p) && p > 0 ? p : 1;
                int perPage = int.TryParse(req.Query["per_page"], out var n) && n > 0 ? n : 20;
                var notType = req.Query["not_type"].ToString();
                var list = new JsonArray();
                foreach (var w in store.Favorites((string)user["id"], "workouts").Select(store.Workout)
                             .Where(w => w != null && (notType.Length == 0 || (string)w["type"] != notType)).Skip((page - 1) * perPage).Take(perPage))
                    list.Add(store.WorkoutWithRatings(w, (string)user["id"]));
                return Results.Json(list);
            });

            app.MapPost("/v1/{entity}/{entityId}/user_favorites", (string entity, string entityId, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                if (entity != "workouts" || store.Workout(entityId) == null)
                    return Error(404, "not_found", $"no {entity} {entityId}");
                if (!store.AddFavorite((string)user["id"], entity, entityId))
                    return Error(409, "conflict", $"{entityId} is already a favourite");
                return Results.Json(new JsonObject { ["id"] = $"{user["id"]}:{entity}:{entityId}", ["related_id"] = entityId, ["related_model"] = entity }, statusCode: 201);
            });

            app.MapDelete("/v1/{entity}/{entityId}/user_favorites", (string entity, string entityId, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                return store.RemoveFavorite((string)user["id"], entity, entityId) ? Results.NoContent() : Error(404, "not_found", $"{entityId} is not a favourite");
            });

            // A workout on the product API, with its ratings; a user's rating (1 to 5 stars).
            app.MapGet("/v1/workouts/{id}", (string id, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var w = store.Workout(id);
                return w == null ? Error(404, "not_found", $"no workout {id}") : Results.Json(store.WorkoutWithRatings(w, (string)store.UserForToken(Bearer(req))?["id"]));
            });

            app.MapPost("/v1/workouts/{id}/ratings", async (string id, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var w = store.Workout(id);
                if (w == null)
                    return Error(404, "not_found", $"no workout {id}");
                var value = (int?)(await Body(req))?["value"];
                if (value is not (>= 1 and <= 5))
                    return Error(422, "invalid_rating", "value must be 1 to 5");
                store.Rate(id, (string)user["id"], value.Value);
                Console.WriteLine($"ratings: {(string)user["id"]} rated {id} {value} stars");
                return Results.Json(store.WorkoutWithRatings(w, (string)user["id"]));
            });

            app.MapGet("/v1/workouts/{id}/completed_count", (string id, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                return Results.Json(new JsonObject { ["count"] = store.CompletedCount(id) });
            });

            // Equipment registration (a console owner's e-mail, with the client credentials): kept with an id.
            var equipmentUsers = new System.Collections.Generic.List<JsonObject>();
            app.MapPost("/v1/equipment_users", async (HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var equipmentUser = await Body(req);
                if (string.IsNullOrWhiteSpace((string)equipmentUser?["email"]))
                    return Error(422, "invalid_equipment_user", "an email is required");
                lock (store.Gate)
                {
                    equipmentUser["id"] = "eu" + (equipmentUsers.Count + 1);
                    equipmentUsers.Add(equipmentUser);
                }
                Console.WriteLine($"equipment_users: registered {equipmentUser.ToJsonString()}");
                return Results.Json(equipmentUser, statusCode: 201);
            });

            // Activity logs: a user's (bearer) or an anonymous one (client credentials); read and delete by the user.
            app.MapPost("/v1/activity_logs", async (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null && !ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var log = await Body(req);
                if (log == null)
                    return Error(400, "invalid_request", "a JSON body is required");
                if (((long?)log["duration"] ?? 0) <= 0)
                    return Error(422, "invalid_log", "duration must be positive");
                var wid = (string)log["workout_id"];
                if (!string.IsNullOrEmpty(wid) && store.Workout(wid) == null)
                    return Error(422, "invalid_log", $"no workout {wid}");
                var kept = store.AddActivityLog(log, (string)user?["id"]).DeepClone().AsObject();
                Console.WriteLine($"activity_logs: {(string)user?["id"] ?? "anonymous"} posted {(string)kept["id"]} ({wid}) duration {(long?)log["duration"]} ms, summary {log["summary"]?.ToJsonString()}");
                if (req.Query["trim"] == "stats")
                    kept.Remove("stats");
                return Results.Json(kept, statusCode: 201);
            });

            app.MapGet("/v1/activity_logs/{id}", (string id, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var log = store.ActivityLog(id);
                return log == null || (string)log["user_id"] != (string)user["id"] ? Error(404, "not_found", $"no activity log {id}") : Results.Json(log);
            });

            app.MapDelete("/v1/activity_logs/{id}", (string id, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var log = store.ActivityLog(id);
                if (log == null || (string)log["user_id"] != (string)user["id"] || !store.RemoveActivityLog(log))
                    return Error(404, "not_found", $"no activity log {id}");
                Console.WriteLine($"activity_logs: {(string)user["id"]} deleted {id}");
                return Results.NoContent();
            });

            // The signed-in user's totals over the logs posted (the dashboard's week, the pre-workout's year).
            app.MapGet("/v1/me/stats", (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                long? Time(string name) => long.TryParse(req.Query[name], out var t) ? t : null;
                var types = req.Query["activity_log_type"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                var workoutBased = bool.TryParse(req.Query["workout_based"], out var w) && w;
                return Results.Json(store.Stats((string)user["id"], Time("before"), Time("after"), types, workoutBased));
            });

            // The kinds of activity a log may be (the seed's list), for a signed-in user.
            app.MapGet("/v1/activity_logs/types", (HttpRequest req) =>
                store.UserForToken(Bearer(req)) == null
                    ? Error(401, "unauthorized", "a valid bearer token is required")
                    : Results.Json(store.Seed["activity_log_types"] ?? new JsonArray()));

            // The dashboard's featured content of a console's software number (workouts and navigation tiles).
            app.MapGet("/v1/equipment-featured-content/{software}", (string software, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var content = store.Seed["equipment_featured_content"]?[software];
                return content == null ? Error(404, "not_found", $"no featured content for {software}") : Results.Json(content);
            });

            // The workout of the day of a console's software number and a workout type, scheduled for today.
            app.MapGet("/v1/workout_of_the_day/{type}/{software}", (string type, string software, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var wotd = store.Seed["workouts_of_the_day"]?[software]?[type]?.DeepClone().AsObject();
                if (wotd == null)
                    return Error(404, "not_found", $"no {type} workout of the day for {software}");
                wotd["schedule_date"] = new DateTimeOffset(DateTime.UtcNow.Date).ToUnixTimeMilliseconds();
                return Results.Json(wotd);
            });

            // The console board's firmware update for a software number (the seed's list).
            // the user's heart-rate settings (the gateway's pulse service): resting and max heart rate from the user's
            // data (else 60, and 220 - age from the birthday, or 185), and the five training zones from them (50-100 % of the heart-rate reserve)
            app.MapGet("/pulse/v1/heart-rate", (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                lock (store.Gate)
                    return Results.Json(HeartRateSettings(user));
            });

            app.MapPost("/pulse/v1/heart-rate", async (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var body = await Body(req);
                int? Value(string name) => (int?)body?.FirstOrDefault(kv => kv.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
                var resting = Value("restingHeartRate");
                var max = Value("maxHeartRate");
                if (resting == null || max == null || resting <= 0 || max <= resting)
                    return Error(400, "invalid_request", "restingHeartRate and a greater maxHeartRate are required");
                lock (store.Gate)
                {
                    user["heart_rate"] = new JsonObject { ["resting_heart_rate"] = resting, ["max_heart_rate"] = max };
                    return Results.Json(HeartRateSettings(user));
                }
            });

            // The store: the membership plans a console offers (the seed's items marked embedded, in the seed's order)
            // and one item by its id.
            app.MapGet("/v1/embedded_sku", (HttpRequest req) =>
                !ClientOrUser(req, store)
                    ? Error(401, "unauthorized", "client credentials or a bearer token are required")
                    : Results.Json(new JsonArray(store.Seed["store_items"]?.AsArray().Where(i => (bool?)i["embedded"] == true).Select(i => i.DeepClone()).ToArray() ?? [])));
            app.MapGet("/v1/store_items/{id}", (string id, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var item = store.Seed["store_items"]?.AsArray().FirstOrDefault(i => (string)i["id"] == id);
                return item == null ? Error(404, "not_found", $"no store item {id}") : Results.Json(item);
            });

            // A promo code by its code (the card screen's check): the seed's code, its discount and the store items it holds for.
            app.MapGet("/v1/promo_codes/{code}", (string code, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var promo = store.Seed["promo_codes"]?.AsArray().FirstOrDefault(p => string.Equals((string)p["code"], code, StringComparison.OrdinalIgnoreCase));
                return promo == null ? Error(404, "not_found", $"no promo code {code}") : Results.Json(promo);
            });

            app.MapGet("/v1/brainboard-updates/{software}", (int software, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var update = store.Seed["brainboard_updates"]?.AsArray()
                    .FirstOrDefault(u => u["software_numbers"].AsArray().Any(n => (int)n == software));
                return update == null ? Error(404, "not_found", $"no update for {software}") : Results.Json(update);
            });

            // The latest versions of a console's apps, by its board's software number (a built-in's update check).
            app.MapGet("/v1/console-apps-updates/{software}", (int software, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var updates = store.Seed["console_apps_updates"]?.AsArray()
                    .FirstOrDefault(u => u["software_numbers"].AsArray().Any(n => (int)n == software));
                return updates == null ? Error(404, "not_found", $"no apps for {software}") : Results.Json(updates);
            });

            // The gateway's third-party adapter (connected apps): the user's linked apps (the user's "integrations", none in
            // the seed: a link is made at the app's own site, which is not here), and the address where an app's linking
            // starts (the web site's blank page standing for it); a link's sync settings and its removal are kept while the server runs.
            app.MapGet("/third-party-adapter/user/integrations", (HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                lock (store.Gate)
                    return Results.Json(user["integrations"]?.DeepClone() ?? new JsonArray());
            });
            // A linked app's sync settings changed (the app's permissions screen), or the link removed (its Disconnect).
            JsonObject Integration(JsonObject user, string type) =>
                (user["integrations"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => (string)i["integrationType"] == type);
            app.MapPatch("/third-party-adapter/user/integrations/{type}/sync-settings", async (string type, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                var settings = await Body(req);
                lock (store.Gate)
                {
                    var link = Integration(user, type);
                    if (link == null || settings == null)
                        return Error(404, "not_found", $"no linked {type}");
                    link["syncSettings"] = settings;
                    Console.WriteLine($"integrations: {user["id"]} {type} sync settings {settings.ToJsonString()}");
                    return Results.NoContent();
                }
            });
            app.MapDelete("/third-party-adapter/user/integrations/{type}", (string type, HttpRequest req) =>
            {
                var user = store.UserForToken(Bearer(req));
                if (user == null)
                    return Error(401, "unauthorized", "a valid bearer token is required");
                lock (store.Gate)
                {
                    var link = Integration(user, type);
                    if (link == null)
                        return Error(404, "not_found", $"no linked {type}");
                    ((JsonArray)user["integrations"]).Remove(link);
                    Console.WriteLine($"integrations: {user["id"]} {type} removed");
                    return Results.NoContent();
                }
            });
            app.MapGet("/third-party-adapter/connect/{type}/init", (string type, HttpRequest req) =>
                store.UserForToken(Bearer(req)) == null
                    ? Error(401, "unauthorized", "a valid bearer token is required")
                    : Results.Json(new JsonObject { ["redirectUrl"] = $"{req.Scheme}://{req.Host}/web/connect/{Uri.EscapeDataString(type)}" }));

            // The product web site's pages that the app shows in web views (e.g. the log screen's): a blank page, as the
            // site's own is not here; what a page sends the app is a run's `js` line.
            app.MapGet("/web/{**page}", (string page) => Results.Content($"<!DOCTYPE html><html><head><title>{page}</title></head><body></body></html>", "text/html"));

            // The download server's table of the board software numbers each app version supports ("*": any version).
            app.MapGet("/release/compatibility.json", () => Results.Json(store.Seed["compatibility"]));

            // The update server's files (a board's firmware, e.g. a BLE board's application.hex and .dat under its update's
            // url): the seed's text as its bytes.
            app.MapGet("/updates/{**name}", (string name) => store.Seed["update_files"]?[name] is { } file
                ? Results.Bytes(System.Text.Encoding.UTF8.GetBytes((string)file), "application/octet-stream") : Error(404, "not_found", $"no update file {name}"));

            // The download server's retail demo content: the asset list (per manufacturer and console type) and its files
            // (a JSON file as JSON, any other the seed's text as its bytes).
            app.MapGet("/retail-demo-mode-2/assets.json", () => Results.Json(store.Seed["retail_demo_mode_2"]?["assets"]));
            app.MapGet("/retail-demo-mode-2/files/{**name}", (string name) =>
            {
                var file = store.Seed["retail_demo_mode_2"]?["files"]?[name];
                if (file == null)
                    return Error(404, "not_found", $"no demo file {name}");
                return file is System.Text.Json.Nodes.JsonObject ? Results.Json(file)
                    : Results.Bytes(System.Text.Encoding.UTF8.GetBytes((string)file), "application/octet-stream");
            });

            // The gateway's video service: a workout's video sources.
            app.MapGet("/video-streaming-service/v1/workoutVideo/{workoutId}", (string workoutId, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var video = store.Seed["workout_videos"]?[workoutId];
                return video == null ? Error(404, "not_found", $"no video for workout {workoutId}") : Results.Json(video);
            });

            // The gateway's video service: a video (by its slug, the id a workout or screen names) with its sources.
            app.MapGet("/video-streaming-service/v1/video/{slug}", (string slug, HttpRequest req) =>
            {
                if (!ClientOrUser(req, store))
                    return Error(401, "unauthorized", "client credentials or a bearer token are required");
                var video = store.Seed["videos"]?[slug];
                return video == null ? Error(404, "not_found", $"no video {slug}") : Results.Json(video);
            });

            // Helpdesk: a feedback ticket.
            app.MapPost("/zendesk/api/v2/requests", async (HttpRequest req) =>
            {
                var body = await Body(req);
                var request = body?["request"] as JsonObject;
                if (request == null)
                    return Error(400, "invalid_request", "a request object is required");
                var email = (string)request["requester"]?["email"];
                if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
                    return Error(422, "RecordInvalid", "requester email is invalid");
                if (string.IsNullOrWhiteSpace((string)request["comment"]?["body"]))
                    return Error(422, "RecordInvalid", "comment body is required");
                var ticket = store.AddTicket(request.DeepClone().AsObject());
                ticket["url"] = $"{req.Scheme}://{req.Host}{req.PathBase}/zendesk/api/v2/requests/{ticket["id"]}.json";
                Console.WriteLine($"zendesk: request {ticket["id"]} from {email} ({(string)request["requester"]?["name"]}): {(string)request["subject"]}");
                // the comment's first part: what the user typed (the feedback form's summary)
                foreach (var line in ((string)request["comment"]["body"]).Split("\n\n")[0].Split('\n'))
                    Console.WriteLine($"zendesk:   {line}");
                return Results.Json(new JsonObject { ["request"] = ticket.DeepClone() }, statusCode: 201);
            });

            // Video service: client-credentials token, then a video's sources.
            app.MapPost("/brightcove/oauth/v3/access_token", async (HttpRequest req) =>
            {
                var basic = Basic(req);
                var body = await Body(req);
                if (basic == null || !store.IsClient(basic.Value.Id, basic.Value.Secret, "clients", store.Seed["brightcove"]))
                    return Error(401, "invalid_client", "unknown client or wrong client secret");
                if ((string)body?["grant_type"] != "client_credentials")
                    return Error(400, "unsupported_grant_type", "grant_type must be client_credentials");
                return Results.Json(store.IssueVideoToken());
            });

            app.MapGet("/brightcove/cms/v1/accounts/{account}/videos/{video}/sources", (string account, string video, HttpRequest req) =>
            {
                if (!store.IsVideoToken(Bearer(req)))
                    return Error(401, "UNAUTHORIZED", "a valid bearer token is required");
                var sources = store.Seed["brightcove"]["accounts"][account]?[video];
                return sources == null ? Error(404, "RESOURCE_NOT_FOUND", $"no video {video} in account {account}") : Results.Json(sources);
            });

            // Analytics: Segment's tracking API (identify, alias, screen, track) under /segment, authenticated by the
            // write key; each message is kept and printed, as the tracking service's debugger shows it.
            app.MapPost("/segment/v1/{type}", async (string type, HttpRequest req) =>
            {
                if (string.IsNullOrEmpty(Basic(req)?.Id))
                    return Error(401, "unauthorized", "a write key is required");
                var body = await Body(req);
                if (body == null || ((string)body["userId"] ?? (string)body["anonymousId"]) == null)
                    return Error(400, "invalid_request", "a message with a user id or an anonymous id is required");
                lock (store.Gate)
                    store.AnalyticsMessages.Add(body);
                Console.WriteLine($"segment: {type} {(string)body["event"] ?? (string)body["name"] ?? (string)body["previousId"]} user={(string)body["userId"] ?? "anonymous " + (string)body["anonymousId"]}");
                return Results.Json(new JsonObject { ["success"] = true });
            });

            // Crash reports: the crash-report service's entries (the app's key in X-ApiKey), kept and printed.
            app.MapPost("/raygun/entries", async (HttpRequest req) =>
            {
                if (string.IsNullOrEmpty(req.Headers["X-ApiKey"].ToString()))
                    return Error(403, "forbidden", "an api key is required");
                var body = await Body(req);
                var error = body?["Details"]?["Error"];
                if (error == null)
                    return Error(400, "invalid_request", "a message with its error details is required");
                lock (store.Gate)
                    store.CrashReports.Add(body);
                Console.WriteLine($"raygun: {(string)error["ClassName"]}: {(string)error["Message"]} tags={body["Details"]["Tags"]?.ToJsonString()} user={(string)body["Details"]["User"]?["Identifier"] ?? "none"}");
                return Results.StatusCode(202);
            });

            // Card payment gateway: a SOAP request message (its card type kept and printed); a billing stand-in answers unpaid, so each card is declined.
            app.MapPost("/cybersource/commerce/1.x/transactionProcessor", async (HttpRequest req) =>
            {
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", ns = "urn:schemas-cybersource-com:transaction-data-1.127";
                XDocument request;
                try { request = await XDocument.LoadAsync(req.Body, LoadOptions.None, default); }
                catch (System.Xml.XmlException) { return Results.BadRequest(); }
                var message = request.Descendants(ns + "requestMessage").FirstOrDefault();
                if (message == null)
                    return Results.BadRequest();
                var reference = (string)message.Element(ns + "merchantReferenceCode");
                var cardType = (string)message.Element(ns + "card")?.Element(ns + "cardType");
                lock (store.Gate)
                    store.CardTypes.Add(cardType);
                Console.WriteLine($"cybersource: request {reference} for {(string)message.Element(ns + "billTo")?.Element(ns + "email")} card type {cardType} declined (reason 203)");
                var reply = new XElement(ns + "replyMessage", new XElement(ns + "merchantReferenceCode", reference),
                    new XElement(ns + "requestID", Guid.NewGuid().ToString("N")), new XElement(ns + "decision", "REJECT"), new XElement(ns + "reasonCode", "203"));
                return Results.Content(new XDocument(new XElement(soap + "Envelope", new XElement(soap + "Body", reply))).ToString(), "text/xml");
            });

            // Country service: the caller's country from its address.
            app.MapGet("/maxmind/geoip/v2.1/country/me", (HttpRequest req, HttpContext ctx) =>
            {
                var basic = Basic(req);
                var accounts = store.Seed["maxmind"]["accounts"].AsArray();
                if (basic == null || !accounts.Any(a => (string)a["account_id"] == basic.Value.Id && (string)a["license_key"] == basic.Value.Secret))
                    return Error(401, "AUTHORIZATION_INVALID", "unknown account or wrong license key");
                var ip = ctx.Connection.RemoteIpAddress?.ToString();
                var iso = (string)store.Seed["maxmind"]["countries"][ip ?? ""];
                if (iso == null)
                    return Error(404, "IP_ADDRESS_NOT_FOUND", $"no country for {ip}");
                Console.WriteLine($"maxmind: country {iso} for {ip}");
                return Results.Json(new JsonObject
                {
                    ["country"] = new JsonObject { ["iso_code"] = iso },
                    ["traits"] = new JsonObject { ["ip_address"] = ip },
                });
            });
        }
    }
}
