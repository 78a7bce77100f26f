/*
 * Defines the request bodies for the password, external-provider and refresh-token grants, plus
 * the token they produce. AuthTokenRequest.PasswordFlow posts itself through the service and
 * stores the returned token on api.Token. AuthToken works out its expiry from the local time at
 * which it was created plus ExpiresIn seconds.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class AuthTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }

        public async Task<AuthToken> PasswordFlow(IFenrevioApiService api)
        {
            var authToken = await WebDataObject.DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.AuthPasswordFlow(this);
            });
            // The token is stored on the shared service before it is returned, so later calls
            // through api see it.
            api.Token = authToken;
            return api.Token;
        }

        public string GrantType { get; set; } = "password";
    }

    public class ThirdPartyAuthTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Provider { get; set; }
        public string GrantType { get; set; } = "external";

        public string ProviderToken { get; set; }
    }

    public class RefreshTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RefreshToken { get; set; }
        public string GrantType { get; set; } = "refresh_token";
    }

    public class AuthToken
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
        /// <summary>
        /// With Newtonsoft, a CreatedAt value in the JSON overwrites this default. Without one, the
        /// default is the local time at which the object was constructed.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        protected bool CheckIfExpired(DateTime currentTime)
        {
            // For example, CreatedAt 10:00 with ExpiresIn 3600 gives ExpiresAt 11:00, so the token
            // counts as expired from exactly 11:00 onward.
            return (ExpiresAt - currentTime).TotalSeconds <= 0;
        }

        [JsonIgnore]
        public DateTime ExpiresAt { get { return CreatedAt.AddSeconds(ExpiresIn); } }
        [JsonIgnore]
        public bool IsExpired { get { return CheckIfExpired(DateTime.Now); } }
        /// <summary> Is this token going to expire shortly</summary>
        [JsonIgnore]
        public bool AlmostExpired { get { return CheckIfExpired(DateTime.Now + TimeSpan.FromHours(1)); } }
        /// <summary>
        /// Both a blank access token and an expired one make the token invalid. AlmostExpired is
        /// not consulted here.
        /// </summary>
        public bool IsValidToken()
        {
            if (String.IsNullOrWhiteSpace(AccessToken))
                return false;
            if (IsExpired)
                return false;

            return true;
        }
    }
}
