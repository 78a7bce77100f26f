/*
 * Configures its base provider for the webview's ProgramSelected call. The id is read from the
 * "programId" parameter. The referral source is always the Library workout source, and the URL
 * route is always "program", whatever the parameters contain.
 */
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Logger;
using MvvmCross.Core.Views;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.Library;

namespace Wolf.Core.Services.WebView
{
	public class ProgramSelectedBehaviorProvider : ShowDetailsBehaviorProvider
	{
		public const string NativeMethodProgramSelected = "ProgramSelected";

		public const string NativeMethodArgumentProgramId = "programId";

		public const string DefaultUrlRouteName = "program";

		public override string BehaviorName => NativeMethodProgramSelected;

		public ProgramSelectedBehaviorProvider(IMvxViewDispatcher dispatcher) : base(dispatcher) {}

		protected override string GetReferralSource(IDictionary<string, string> parameters) => WorkoutSource.Library.ToString();

		protected override string GetUrlRouteName(IDictionary<string, string> parameters) => DefaultUrlRouteName;

		public override string NativeMethodArgumentId => NativeMethodArgumentProgramId;
	}
}
