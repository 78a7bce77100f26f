/*
 * One leaderboard row, built from a competition participant and kept current by calling Update
 * with newer data for the same participant. The constructor fills the fixed parts once: a User
 * with first and last names split from the full name, the avatar, the display name and a subtitle
 * chosen by participant type. Update then refreshes rank, distance and progress.
 */
using System;
using System.Globalization;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Shire.Core.Services.Competition;
using Shire.Core.Util;
using UnitConversion;

namespace Wolf.Core.ViewModels.InWorkout
{
	public class LeaderboardParticipantItemViewModel : MvxViewModel
	{
		public readonly INC<User> User = new NC<User>();
		public readonly INC<string> Guid = new NC<string>();
		public readonly INC<string> Name = new NC<string>();
		public readonly INC<string> Subtitle = new NC<string>();
		public readonly INC<string> Rank = new NC<string>();
		public readonly INC<bool> ShowTrainerIcon = new NC<bool>();
		public readonly INC<bool> ShowFirstPlaceIcon = new NC<bool>();
		public readonly INC<bool> ShowRanking = new NC<bool>();
		public readonly INC<string> Value = new NC<string>();
		public readonly INC<double> ProgressPercent = new NC<double>();
		public readonly INC<double> ProgressOpacity = new NC<double>();
		public readonly INC<bool> IsMetric = new NC<bool>();

		public LeaderboardParticipantItemViewModel(CompetitionParticipant participant, bool isMetric)
		{
			var (firstname, lastname) = HumanNameConverter.ConvertFullNameToFirstLastName(participant.Name);
			User.Value = new User { Id = participant.UserId, Firstname = firstname, Lastname = lastname};
			Guid.Value = participant.Guid;

			// Avatar URLs that contain "default" are skipped, so ImageUrl stays unset.
			if(participant.AvatarUrl != null && participant.AvatarUrl.Contains("default") == false ) {
				User.Value.ImageUrl = participant.AvatarUrl;
			}

			Name.Value = participant.Name;

			switch (participant.Type)
			{
				case ParticipantType.You:
					Subtitle.Value = AppStrings.leaderboard_participant_you.ToLower(CultureInfo.CurrentUICulture);
					break;
				case ParticipantType.Trainer:
					ShowTrainerIcon.Value = true;
					Subtitle.Value = AppStrings.trainer;
					break;
				case ParticipantType.Other:
					// Needs both gender and a positive age; an age of 37 shows as 30 through
					// RoundAgeTo10s.
					Subtitle.Value = String.IsNullOrWhiteSpace(participant.Gender) || participant.Age <= 0 ? string.Empty : string.Format(AppStrings.leaderboard_demographics, participant.Gender, RoundAgeTo10s(participant.Age));
					break;
			}

			// Must be set before Update, which reads it to pick the distance unit.
			IsMetric.Value = isMetric;
			Update(participant);
		}

		public void Update(CompetitionParticipant participant)
		{
			Rank.Value = participant.Rank.ToString();
			ShowFirstPlaceIcon.Value = participant.Rank == 1;
			// A rank of 0 hides the ranking; rank 1 also shows the first-place icon.
			ShowRanking.Value = participant.Rank != 0;
			// The incoming value is treated as miles, then converted to kilometres or kept in
			// miles, rounded to two places and formatted F2. For example, 3.1 miles shows as 4.99
			// in metric.
			Value.Value = IsMetric.Value ? UnitUtil.EnsureKilometers(DistanceUnit.Miles, participant.Value, 2).ToString("F2") : UnitUtil.EnsureMiles(DistanceUnit.Miles, participant.Value, 2).ToString("F2");
			ProgressOpacity.Value = participant.ProgressOpacity;
			ProgressPercent.Value = participant.ProgressPercent;
		}

		private int RoundAgeTo10s(double age) => (int)(Math.Floor(age / 10.0) * 10.0);
	}
}
