/*
 * Holds an OAuth access token. Setting ExpiresIn stamps the current time, so a token given
 * ExpiresIn 300 at 10:00:00 is valid until 10:05:00, and a token never given ExpiresIn is never
 * valid.
 */
using System;

namespace fenreVio.Api.Brightcove
{

    public class BrightcoveAuthToken
    {
        private int _expiresIn;
        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn
        {
            get { return _expiresIn; }
            set { _expiresIn = value; setAt = DateTime.Now; }
        }

        DateTime expiresAt => setAt + TimeSpan.FromSeconds(ExpiresIn);
        public bool IsValid => !string.IsNullOrWhiteSpace(AccessToken) && DateTime.Now < expiresAt;

        private DateTime setAt = DateTime.MinValue;
    }
}
