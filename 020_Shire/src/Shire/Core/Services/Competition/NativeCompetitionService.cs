/*
 * Runs a live leaderboard for a workout. StartCompetitionAsync loads the participants and
 * subscribes to current-time changes. On each forward tick the service updates every participant's
 * distance, recomputes ranks and progress bar values, then signals ParticipantsUpdated. Google Map
 * workouts only set IsGoogleMap and skip both loading and subscribing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Shire.Core.Extensions;
using Shire.Core.Util;

namespace Shire.Core.Services.Competition
{
    public class NativeCompetitionService : INativeCompetitionService
    {
        private IFenrevioApiService fenrevioApi;
        private IReadWriteFacadeFactoryDependencies factoryDependencies;
        private INativeCompetitionDatabase competitionDatabase;
        private IDisposable competitionsMomentSub;
        private const string LogTag = "NativeCompetition";
        public bool IsGoogleMap { get; set; }

        public NativeCompetitionService(
            IFenrevioApiService fenrevioApi,
            IReadWriteFacadeFactoryDependencies factoryDependencies,
            INativeCompetitionDatabase competitionDatabase)
        {
            this.fenrevioApi = fenrevioApi;
            this.factoryDependencies = factoryDependencies;
            this.competitionDatabase = competitionDatabase;
        }

        public List<CompetitionParticipant> Participants { get; private set; }

        private readonly Subject<bool> _participantsUpdated = new Subject<bool>();
        public IObservable<bool> ParticipantsUpdated => _participantsUpdated;

        public async Task StartCompetitionAsync(Workout workout)
        {
            // Returns before loading, so Participants keeps whatever it held before, which is null
            // if the competition was never started.
            if (workout.IsGoogleMap)
            {
                this.IsGoogleMap = true;
                return;
            }
            IsGoogleMap = false;
            Participants = await competitionDatabase.LoadParticipants(workout);

            LogParticipants();
            var observable = factoryDependencies.CurrentTimeFacade.ObserveCurrentTimeChanges();
            // The subscription is stored so EndCompetition can dispose it; starting again without
            // ending first overwrites the reference without disposing the earlier subscription.
            competitionsMomentSub = observable.SubscribeWithErrorLogging(OnNext);
        }

        private void OnNext(FitnessValueChange<int> change)
        {
            // Updates only when the time value moves forward; an equal or earlier value is logged
            // as a warning and skipped.
            if (change.Current > change.Old)
            {
                UpdateDistances(change);
                UpdateRanks();
                UpdateProgressPercentAndOpacity();
                LogParticipantRanks();
                _participantsUpdated.OnNext(true);
            }
            else
            {
                Log.Warn(LogTag, $"Moment Current {change.Current} is less than Previous {change.Old}");
            }
        }

        private void UpdateDistances(FitnessValueChange<int> change)
        {
            foreach (var participant in Participants)
            {
                if (participant.Type == ParticipantType.You)
                {
                    // The user's distance comes from the live distance facade and is also recorded
                    // as a new point at the current time.
                    participant.Value = this.factoryDependencies.CurrentDistanceFacade.GetMostRecentValue();
                    participant.Stats.Distance.Add(new StatDataPoint(change.Current, participant.Value));
                }
                else
                {
                    // Other participants take the precomputed point within one second of the
                    // current time. When none matches, for example past the end of their curve or
                    // with null stats, the previous Value stays.
                    var dataPoint = participant.Stats?.Distance?.FirstOrDefault(x => Math.Abs(x.Timestamp - change.Current) < 1);
                    participant.Value = dataPoint?.Value ?? participant.Value;
                }
            }
        }

        private void UpdateRanks()
        {
            // Exactly two participants means trainer and user as built by LoadParticipants, and
            // both get rank 0.
            if (Participants.Count == 2)
            {
                Participants[0].Rank = 0;
                Participants[1].Rank = 0;
                return;
            }
            // Ranks are 1-based over everyone except the first trainer, ordered by Value from
            // highest, with ties kept in list order. The trainer's IndexOf is -1, which gives rank
            // 0. Example: trainer 50, you 40 and other 60 give other rank 1, you rank 2 and
            // trainer 0.
            var orderedParticipants = Participants.OrderByDescending(x => x.Value).ToList();
            orderedParticipants.Remove(orderedParticipants.FirstOrDefault(x => x.Type == ParticipantType.Trainer));
            foreach (var participant in Participants)
            {
                participant.Rank = orderedParticipants.IndexOf(participant) + 1;
            }
        }

        private void UpdateProgressPercentAndOpacity()
        {
            if (Participants.Count <= 2)
            {
                return;
            }
            var maxProgress = Participants.Max(x => x.Value);
            var minProgress = Participants.Min(x => x.Value);
            var progressRange = maxProgress - minProgress;
            foreach (var participant in Participants)
            {
                if (participant.Type == ParticipantType.Trainer)
                {
                    participant.ProgressOpacity = 0.6;
                }
                else
                {
                    // Opacity falls linearly with rank, starting at 0.8 for rank 1; with 4
                    // participants rank 3 gives (1/3)*0.6+0.2 = 0.4. The trainer stays fixed at
                    // 0.6.
                    participant.ProgressOpacity = ((Participants.Count - participant.Rank) / (Participants.Count - 1.0)) * 0.6 + 0.2;
                }

                // Maps Value from the group minimum to the maximum onto 0.2 to 1.0, with the
                // trainer included. With min 40 and max 60 a value of 50 gives 0.6, and when all
                // values are equal every participant gets 0.2.
                participant.ProgressPercent = progressRange > 0 ? ((participant.Value - minProgress) / progressRange) * 0.8 + 0.2 : 0.2;
            }
        }

        public void EndCompetition(bool workoutFinished)
        {
            // Only stops further updates; Participants and IsGoogleMap keep their values.
            competitionsMomentSub?.Dispose();
        }

        private void LogParticipants()
        {
            var logParticipants = new StringBuilder("Participants: \n");
            foreach (var participant in Participants)
            {
                logParticipants.Append($"UserId {participant.UserId}, Name: {participant.Name}, Type: {participant.Type}");
                var dist = participant.Stats?.Distance?.Count;
                if (dist != null)
                {
                    var y = (int) dist;
                    logParticipants.Append($", {y} points");
                }

                logParticipants.AppendLine();
            }

            // TrimEnd drops the newline left by the final AppendLine.
            Log.Trace(LogTag, logParticipants.ToString().TrimEnd('\n'));
        }

        private void LogParticipantRanks()
        {
            var logParticipants = new StringBuilder($"Participants rank: ");
            foreach (var participant in Participants)
            {
                logParticipants.Append($"{participant.Rank} ({participant.Value.ToString("F3")}), ");
            }

            // Removes the separator left after the last entry.
            Log.Trace(LogTag, logParticipants.ToString().TrimEnd(',', ' '));
        }
    }
}
