/*
 * Serves achievement values to the web view. The host of the requested URI picks one of two values
 * from the service's current AchievementStats, and the result is returned as an already-completed
 * task.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class AchievementStatsProvider : IAchievementStatsProvider
	{
		public const string CompletedChallengesKeyString = "completed-challenges";
		public const string UserStatsKeyString = "pre-workout-user-stats";

		public string Scheme => "achievementstats";

		private readonly IAchievementStatsService achievementStatsService;

		public AchievementStatsProvider(IAchievementStatsService achievementStatsService)
		{
			this.achievementStatsService = achievementStatsService;
		}

		public Task<string> GetData(Uri uri)
		{
			string returnObject = "";
			switch (uri.Host)
			{
			case CompletedChallengesKeyString:
				returnObject = achievementStatsService.AchievementStats.ChallengesThatWillComplete;
				break;
			case UserStatsKeyString:
				returnObject = achievementStatsService.AchievementStats.PreWorkoutUserStats;
				break;
			default:
				// Thrown directly from the call rather than inside a returned task, because the
				// method is not async.
				throw new KeyNotSupportedException();
			}

			return Task.FromResult(returnObject);
		}

		public string[] GetAllSupportedKeys() => new string[]
		{
			CompletedChallengesKeyString,
			UserStatsKeyString
		};
	}
}
