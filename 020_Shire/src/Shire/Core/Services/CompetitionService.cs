/*
 * Tracks one competition session. InitializeCompetitionAsync builds MQTT client settings from the
 * authenticated user, the API environment name and the cached authorizer token, stores the
 * competition and connects it. RestartCompetitionAsync repeats that for the stored competition,
 * and a Connected network state triggers it. AddMomentWithInfo passes control decorators to the
 * competition and publishes a rising moment count on SendNextMoment. EndCompetition finishes the
 * competition, clears the stored competition and token, and drops the network subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using Newtonsoft.Json;
using Shire.Core.Wifi;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using Shire.Core.Competitions;
using Shire.Core.FitPro.Console;
using Shire.Core.Mqtt;
using Shire.Core.Util.Extensions;
using Shire.Core.Services.Playback.Decorators;

namespace Shire.Core.Services
{
    public class CompetitionService : ICompetitionService
    {
        const string Tag = "CompetitionService";

        /// <summary>
        /// Must hold entries under TokenKey and SignatureKey before InitializeCompetitionAsync
        /// runs. If it is null or a key is missing, that method throws before the competition is
        /// stored.
        /// </summary>
        private IDictionary<string, string> ActiveTokenInfo = null;

        const string IotWebSocketServer = "wss://iot.competitions.example/mqtt";

        const string TokenKey = "token";
        const string SignatureKey = "signature";

        IFenrevioApiService fenrevioApi;
        IWifiService wifiService;
        IDisposable networkChangedSub;
        IFeatureFlagManager featureFlagManager;

        public string ActivityLogId { get; set; }

        protected CompetitionLog ActiveCompetition { get; private set; }

        public CompetitionService(IFenrevioApiService fenrevioApi, IWifiService wifiService, IFeatureFlagManager featureFlagManager)
        {
            this.fenrevioApi = fenrevioApi;
            this.wifiService = wifiService;
            this.featureFlagManager = featureFlagManager;
        }

        /// <summary>
        /// Starts nothing: it only logs a trace and resets the moment counter, so the next
        /// AddMomentWithInfo publishes 1.
        /// </summary>
        public async Task StartCompetitionAsync(FenreVioProConsole console, string workoutId)
        {
            Log.Trace(Tag, "NOT STARTING COMPETITION: competitions disabled in 2.3.0");
            moment = 0;
        }

        /// <summary>
        /// Reads the current state from the wifi service instead of using the passed state. Only
        /// Connected leads to a reconnect of the stored competition.
        /// </summary>
        private async Task NetworkStateChanged(WifiNetworkState state)
        {
            var newState = wifiService.NetworkState;
            if (newState == WifiNetworkState.Connected)
            {
                await RestartCompetitionAsync();
            }
        }

        private async Task InitializeCompetitionAsync (CompetitionLog competition)
        {
            // Example: environment name "Prod" and user id 42 give topic "omnius/prod/42/ingest"
            // and client id "omnius-prod-42".
            var userId = fenrevioApi.CurrentlyAuthenticatedUserId;
            var owner = fenrevioApi.Environment.Name.ToLower();

            var clientConfigs = new MqttClientConfigs
            {
                WebSocketServer = IotWebSocketServer,
                Topic = $"omnius/{owner}/{userId}/ingest",
                ClientId = $"omnius-{owner}-{userId}",
                CustomHeaders = new Dictionary<string, string>
                {
                    { "x-amz-customauthorizer-name", $"omnius-{owner}"},
                    { "x-amz-customauthorizer-token", ActiveTokenInfo[TokenKey]},
                    { "x-amz-customauthorizer-signature", ActiveTokenInfo[SignatureKey]},
                }
            };

            // Stored before connecting, so a later restart can retry this competition even when
            // InitializeAndConnectAsync throws.
            ActiveCompetition = competition;
            await competition.InitializeAndConnectAsync(clientConfigs);
        }

        /// <summary>
        /// Reuses the stored competition and the current ActiveTokenInfo. After EndCompetition both
        /// are null, so this only logs an error.
        /// </summary>
        public async Task RestartCompetitionAsync()
        {
            if (ActiveCompetition != null)
            {
                await InitializeCompetitionAsync(ActiveCompetition);
            }
            else
            {
                Log.Error(Tag, "ERROR restarting competition: no competition exists");
            }
        }

        public void EndCompetition()
        {
            Log.Trace(Tag, "Ending competition.");
            // Finish runs before the reference is cleared. Calling this with no competition still
            // clears the token and the subscription.
            ActiveCompetition?.Finish();
            ActiveCompetition = null;
            ActiveTokenInfo = null;
            Dispose();
        }

        void Dispose()
        {
            networkChangedSub?.Dispose();
            networkChangedSub = null;
        }

        private readonly Subject<int> sendNextMoment = new Subject<int>();

        private int moment;

        public IObservable<int> SendNextMoment => sendNextMoment;

        public Task DeleteCurrentCompetitionData()
        {
            // Reset here because EndCompetition leaves the counter untouched.
            moment = 0;
            EndCompetition();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The counter rises and a value is published even with no active competition. The first
        /// call after a reset publishes 1. Subject.OnNext runs subscribers synchronously on the
        /// caller's thread.
        /// </summary>
        public void AddMomentWithInfo(IList<IControlDecorator> decorators)
        {
            ActiveCompetition?.AddSecondWithInfo(decorators);
            sendNextMoment.OnNext(++moment);
        }
    }
}
