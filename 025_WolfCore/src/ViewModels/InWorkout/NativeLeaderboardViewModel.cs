/*
 * Drives the in-workout leaderboard from a native competition service. The constructor sets fixed
 * header texts and picks the distance column label from the workout's metric setting; the ranking,
 * lead and stat header blocks start hidden. While the view is shown and the competition is not a
 * map workout, each participants-updated signal re-reads the service's participant list and
 * refreshes the ranking block, the stat header and the row collection, in that order. Hiding the
 * view drops the subscription. For a map workout no rows are built and only IsMapWorkout is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Shire.Core.Services.Competition;
using Shire.Core.Util;
using Pelrenia.Core.Util;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout
{
    public class NativeLeaderboardViewModel : BaseViewModel
    {
        readonly INativeCompetitionService competitionService;
        readonly IWorkoutSettings workoutSettings;

        IDisposable competitionUpdatedSub;

        public readonly INC<string> HeaderText = new NC<string>();
        public readonly INC<bool> ShouldShowHeaderBlock = new NC<bool>();

        public readonly INC<bool> ShouldShowRankingBlock = new NC<bool>();
        public readonly INC<string> RankingTitleText = new NC<string>();
        public readonly INC<string> CurrentRank = new NC<string>();
        public readonly INC<string> CurrentRankOutOfText = new NC<string>();

        public readonly INC<string> InTheLeadText = new NC<string>();
        public readonly INC<bool> ShouldShowInTheLeadText = new NC<bool>();

        public readonly INC<bool> ShouldShowStatHeaderBlock = new NC<bool>();
        public readonly INC<string> StatRankHeaderText = new NC<string>();
        public readonly INC<bool> ShouldShowStatRankHeaderText = new NC<bool>();
        public readonly INC<string> StatTypeHeaderText = new NC<string>();
        public readonly INC<string> MapWorkoutText = new NC<string>();

        public readonly MvxObservableCollection<LeaderboardParticipantItemViewModel> Participants = new MvxObservableCollection<LeaderboardParticipantItemViewModel>();

        public readonly INC<bool> IsMetric = new NC<bool>();
        public readonly INC<bool> IsMapWorkout = new NC<bool>();

        public NativeLeaderboardViewModel(ILocalSettings localSettings, INativeCompetitionService competitionService, IWorkoutSettings workoutSettings) : base(localSettings)
        {
	        this.competitionService = competitionService;
	        this.workoutSettings = workoutSettings;
            // Defaults to imperial when the settings or the workout container are missing; rows
            // created later copy this value.
            IsMetric.Value = workoutSettings?.WorkoutContainer?.IsMetric ?? false;

            HeaderText.Value = AppStrings.leaderboard;
            ShouldShowHeaderBlock.Value = true;

            ShouldShowRankingBlock.Value = false;
            RankingTitleText.Value = AppStrings.leaderboard_native_current_ranking;
            CurrentRank.Value = string.Empty;
            CurrentRankOutOfText.Value = string.Empty;

            InTheLeadText.Value = AppStrings.leaderboard_native_leader;
            ShouldShowInTheLeadText.Value = false;

            ShouldShowStatHeaderBlock.Value = false;
            IsMapWorkout.Value = false;
            StatRankHeaderText.Value = AppStrings.leaderboard_native_rank;
            // Chosen once here; a later change to IsMetric does not update it.
            StatTypeHeaderText.Value = IsMetric.Value ? AppStrings.km : AppStrings.leaderboard_native_miles;
            MapWorkoutText.Value = AppStrings.leaderboard_native_mapworkout;
        }

        public override System.Threading.Tasks.Task OnViewShown()
        {
	        // Drops any subscription left from an earlier show, so repeated shows do not stack
	        // handlers.
	        competitionUpdatedSub?.Dispose();
	        competitionUpdatedSub = null;

	        // Reads the competition's map-workout flag as it is now, so only a normal competition
	        // gets participant updates, whatever the previous show was.
	        if (!competitionService.IsGoogleMap)
	        {
		        competitionUpdatedSub = competitionService.ParticipantsUpdated.SubscribeWithErrorLogging(OnNext);
	        }

	        IsMapWorkout.Value = competitionService.IsGoogleMap;

            return base.OnViewShown();
        }

        protected override void OnViewHidden()
        {
	        base.OnViewHidden();

	        competitionUpdatedSub?.Dispose();
	        competitionUpdatedSub = null;
        }

        /// <summary>
        /// The signal's bool payload is ignored and the current list is read from the service. Any
        /// exception is caught and logged here, so it does not reach the subscription.
        /// </summary>
        void OnNext(bool obj)
        {
            try
            {
                var list = competitionService.Participants;
                UpdateRankingBlock(list);
                UpdateStatHeaderBlock(list);
                UpdateParticipants(list);
            } 
            catch (Exception ex)
            {
                fenreVio.Logger.Log.Error("Workout", nameof(NativeLeaderboardViewModel), ex);
            }
        }

        void UpdateStatHeaderBlock(List<CompetitionParticipant> list)
        {
            // The stat header appears with any participant; the rank column header needs more than
            // two.
            ShouldShowStatHeaderBlock.Value = list.Count > 0;
            ShouldShowStatRankHeaderText.Value = list.Count > 2;
        }

        void UpdateParticipants(List<CompetitionParticipant> list)
        {
            var itemsToAdd = new List<LeaderboardParticipantItemViewModel>();
            foreach (var person in list)
            {
                // Rows are matched by Guid: known participants are updated in place, and new ones
                // are collected and appended in one AddRange, in list order. Rows for participants
                // no longer in the list are kept.
                var existingLeader = Participants.FirstOrDefault(x => x.Guid.Value.Equals(person.Guid));
                if (existingLeader == null)
                {
                    itemsToAdd.Add(new LeaderboardParticipantItemViewModel(person, IsMetric.Value));
                }
                else
	            {
		            existingLeader.Update(person);
	            }
            }

            if (itemsToAdd.Count > 0)
            {
	            Participants.AddRange(itemsToAdd);
            }
        }

        void UpdateRankingBlock(List<CompetitionParticipant> list)
        {
            // The ranking block needs more than two participants; when it hides, the earlier rank
            // texts stay as they were.
            ShouldShowRankingBlock.Value = list.Count > 2;
            if (ShouldShowRankingBlock.Value)
            {
                var local = list.FirstOrDefault(x => x.Type == ParticipantType.You);
                // Without a You participant, the rank texts keep their last values.
                if (local != null)
                {
                    ShouldShowInTheLeadText.Value = local.Rank == 1;

                    CurrentRank.Value = local.Rank.ToString();
                    // The count leaves out one entry: with five participants and rank 2, the view
                    // shows 2 and "/ 4".
                    CurrentRankOutOfText.Value = $"/ {list.Count - 1}";
                }
            }
        }
    }
}
