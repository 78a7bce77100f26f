/*
 * Keeps the OneSignal external user id in step with login state. It uses the authenticated user's
 * id while someone is logged in and the analytics anonymous id after logout or when no one is
 * logged in. Initialize creates the instance and registers it as the Mvx singleton. The private
 * constructor resolves the API and analytics services, subscribes to user-change and logout
 * events, and sets the id once for the current state.
 */
using fenreVio.Analytics;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Platform;
using OneSignalSDK.Xamarin;
using System;
using Wolf.Core.Analytics;

namespace Wolf.Core.Services
{
    public class OneSignalService : IOneSignalService
    {
        /// <summary>
        /// Set by Initialize, and replaced and registered again if Initialize runs a second time.
        /// </summary>
        private static OneSignalService _instance;

        private readonly IFenrevioApiService fenreVioApi;
        private readonly IWolfAnalytics WolfAnalytics;

        public static void Initialize()
        {
            _instance = new OneSignalService();
            Mvx.RegisterSingleton(_instance);
        }

        private OneSignalService()
        {
            // If either service cannot be resolved, nothing is subscribed and only an error is
            // logged.
            if (Mvx.TryResolve(out fenreVioApi) && Mvx.TryResolve(out WolfAnalytics))
            {
                fenreVioApi.WhenCurrentUserIdChanged.Subscribe(OnUserChanged);
                fenreVioApi.WhenLoggingOut.Subscribe(OnLogOut);

                if (fenreVioApi.HasLoggedInUser)
                {
                    // The argument is ignored, because OnUserChanged reads the id from the API.
                    OnUserChanged("");
                }
                else
                {
                    SetUserAnonymous();
                }
            }
            else
            {
                Log.Error("OneSignal", "Could not initialize OneSignal service because a service was not found.");
            }
        }

        private void SetUserId(string id)
        {
            OneSignal.Default.SetExternalUserId(id);
        }

        private void SetUserAnonymous()
        {
            OneSignal.Default.SetExternalUserId(WolfAnalytics.AnonymousUserId);
        }

        private void OnUserChanged(string newUserId)
        {
            // When the API has no logged-in user this does nothing. The anonymous id is set by
            // OnLogOut instead.
            if (fenreVioApi.HasLoggedInUser)
            {
                SetUserId(fenreVioApi.CurrentlyAuthenticatedUserId);
            }
        }

        private void OnLogOut(System.Reactive.Unit ignored)
        {
            Log.Debug("OneSignal", "Logged out");
            SetUserAnonymous();
        }
    }
}
