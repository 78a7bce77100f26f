// Stands in for Auth0.OidcClient's ActivityMediator (Auth0.OidcClient.AndroidX): the callback of a browser
// sign-in goes from the activity that receives it to the client waiting for it.
using System;

namespace Auth0.OidcClient
{
    public class ActivityMediator
    {
        public static ActivityMediator Instance { get; } = new ActivityMediator();

        /// <summary>The callback URL of a sign-in (null when it was cancelled).</summary>
        public event Action<string> ActivityMessageReceived;

        private ActivityMediator()
        {
        }

        /// <summary>A sign-in callback arrived (the intent's data URL).</summary>
        public void Send(string response) => ActivityMessageReceived?.Invoke(response);

        /// <summary>The sign-in ended without a callback (the browser was closed).</summary>
        public void Cancel() => ActivityMessageReceived?.Invoke(null);
    }
}
