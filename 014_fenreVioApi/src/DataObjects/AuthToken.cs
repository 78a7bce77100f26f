/*
 * Defines the three token request bodies: password, external-provider and refresh. Each differs in
 * its GrantType default and credentials. Only the password request can run itself, and it stores
 * the resulting token on the api object so later calls can use it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class AuthTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string GrantType { get; set; } = "password";
        public string Password { get; set; }
        public string Username { get; set; }

        public async Task<AuthToken> Fetch(IFenrevioApiService api)
        {
            // The token is assigned to api.Token before it is returned, which replaces any token
            // the api held before.
            api.Token = await api.Service.AuthPasswordFlow(this);
            return api.Token;
        }
    }

    public class ThirdPartyAuthTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>
        /// The "external" grant exchanges a token from Provider for one from this API.
        /// </summary>
        public string GrantType { get; set; } = "external";
        public string Provider { get; set; }
        public string ProviderToken { get; set; }
    }

    public class RefreshTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string GrantType { get; set; } = "refresh_token";
        public string RefreshToken { get; set; }
    }
}
