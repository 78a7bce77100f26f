/*
 * Forwards a web page's start-workout request to the start service, reading the workout, program
 * and challenge ids from the parameters. Repeat requests are ignored while a start is in progress.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Services.LockScreen;

namespace Wolf.Core.Services.WebView
{
	public class StartWorkoutBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeProgramId = "NativeProgramId";
		public const string WebviewWorkoutIdKey = "workoutId";
		public const string WebviewProgramIdKey = "programId";
		public const string WebviewChallengeIdKey = "challengeId";
		public const string NativeMethodStartWorkout = "StartWorkout";

		private readonly IStartWorkoutBehaviorService startWorkoutBehaviorService;
		/// <summary>
		/// Per-instance guard, set before the await and cleared after it, so a second request
		/// during a start returns at once.
		/// </summary>
		private bool alreadyStartingWorkout;

		public StartWorkoutBehaviorProvider(IStartWorkoutBehaviorService startWorkoutBehaviorService)
		{
			this.startWorkoutBehaviorService = startWorkoutBehaviorService;
		}

		public override string BehaviorName => NativeMethodStartWorkout;

		public override async Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			if(alreadyStartingWorkout) 
				return;

			alreadyStartingWorkout = true;

			string workoutId = string.Empty;
			// When the dictionary exists but lacks a key, TryGetValue sets the value to null.
			// These initial values therefore survive only when the dictionary itself is null.
			parameters?.TryGetValue(WebviewWorkoutIdKey, out workoutId);

			string programId = null;
			parameters?.TryGetValue(WebviewProgramIdKey, out programId);

			string challengeId = string.Empty;
			parameters?.TryGetValue(WebviewChallengeIdKey, out challengeId);
			
			await startWorkoutBehaviorService.StartWorkout(context, workoutId, programId, challengeId)
				.ConfigureAwait(false);

			alreadyStartingWorkout = false;
		}
	}
}
