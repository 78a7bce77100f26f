using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Mindscape.Raygun4Net;

namespace fenreVio.Raygun.Android
{
    /// <summary>
    /// The Android Raygun client: initialises Raygun4Net with the app's key and version (the platform attaches real
    /// user monitoring), stamps each message with the app version and the user, and sends error reports in the
    /// background; each report sent is also published on OnRaygunError.
    /// </summary>
    public abstract class BaseRaygunClient : IRaygunClient
    {
        private readonly Subject<RaygunMessageEventArgs> raygunErrors = new Subject<RaygunMessageEventArgs>();
        private RaygunIdentifierMessage userInfo;

        public IObservable<RaygunMessageEventArgs> OnRaygunError => raygunErrors;

        public abstract string FullAppVersion { get; }

        protected Mindscape.Raygun4Net.RaygunClient Client => Mindscape.Raygun4Net.RaygunClient.Current;

        public void Initialize(string clientId)
        {
            SetupAndAttachPulse(clientId);
            var client = Client;
            if (client == null)
                return;
            client.ApplicationVersion = FullAppVersion;
            client.UserInfo = userInfo ?? client.UserInfo;
            client.SendingMessage -= ClientOnSendingMessage;
            client.SendingMessage += ClientOnSendingMessage;
        }

        /// <summary>Initialises Raygun4Net with the key and attaches its pulse to an activity.</summary>
        public abstract void SetupAndAttachPulse(string clientId);

        public void UpdateUserInfo(string username, string fullName, string email)
        {
            userInfo = new RaygunIdentifierMessage(username) { FullName = fullName, Email = email };
            if (Client != null)
                Client.UserInfo = userInfo;
        }

        public void SendInBackground(Exception exception, IList<string> tags, IDictionary customData)
        {
            raygunErrors.OnNext(new RaygunMessageEventArgs(exception, tags, customData));
            Client?.SendInBackground(exception, tags, customData);
        }

        /// <summary>Each message carries the app version and, when known, the user.</summary>
        protected virtual void ClientOnSendingMessage(object sender, RaygunSendingMessageEventArgs e)
        {
            if (e?.Message?.Details == null)
                return;
            e.Message.Details.Version = FullAppVersion;
            if (userInfo != null)
                e.Message.Details.User = userInfo;
        }
    }
}
