/*
 * Opens a native detail screen when the web page asks for one. RunBehavior needs an id and a
 * referral source and shows a load-error dialog if either is absent. Otherwise the route name
 * picks the target: no route opens the pre-workout web view screen keyed by workout id, while any
 * route opens the details screen with the id, the source and the route. Both requests disable the
 * transition animation and are marked as requested by Bookmark.
 */
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using Shire.Core.ShireMvx;
using fenreVio.Logger;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Library;
using System.Collections.Generic;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Core.Services.WebView
{
	public class ShowDetailsBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodShowDetails  = "ShowDetails";
		public const string ViewModelParameterId = "Id";
		public const string ViewModelParameterWorkoutId = "WorkoutId";
		public const string NativeMethodArgumentUrlRouteName = "UrlRouteName";
		public const string NativeMethodArgumentReferralSource = "ReferralSource";
		public const string ProgramUrlRouteName = "program";
		public const string LogTag = nameof(ShowDetailsBehaviorProvider);

		private readonly IMvxViewDispatcher dispatcher;

		/// <summary>
		/// Virtual so a subclass can read the id from a different parameter key; the details bundle
		/// still stores it under Id.
		/// </summary>
		public virtual string NativeMethodArgumentId => ViewModelParameterId;

		public ShowDetailsBehaviorProvider(IMvxViewDispatcher dispatcher) : base()
		{
			this.dispatcher = dispatcher;
		}

		public override string BehaviorName => NativeMethodShowDetails;

		public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			var urlRouteName = GetUrlRouteName(parameters);
			var referralSource = GetReferralSource(parameters);

			// The route name may be missing, but the id and referral source may not.
			if(!parameters.TryGetValue(NativeMethodArgumentId, out var id)
				|| referralSource == null)
			{
				ShowLoadError(context);
				return Task.CompletedTask;
			}

			// Only a null route counts as absent, so an empty string still takes the details
			// branch.
			if(urlRouteName == null)
			{
				Log.Trace(LogTag, $"Showing details for preworkout because of an empty route and id {id} from viewmodel {context.GetType().FullName}");
				dispatcher.ShowViewModel(new MvxViewModelRequest(
					typeof(PreWorkoutWebviewViewModel),
					new MvxBundle(new Dictionary<string, string>
					{
						{ ViewModelParameterWorkoutId, id },
						{ NativeMethodArgumentReferralSource, referralSource }
					}),
					ShireViewParams.AnimateTransition(false),
					new MvxRequestedBy(MvxRequestedByType.Bookmark)));
			}
			else
			{
				Log.Trace(LogTag, $"Showing details for route {urlRouteName} and id {id} from viewmodel {context.GetType().FullName}");
				dispatcher.ShowViewModel(new MvxViewModelRequest(
					typeof(DetailsViewModel),
					new MvxBundle(
						new Dictionary<string, string>
						{
							{ ViewModelParameterId, id },
							{ NativeMethodArgumentReferralSource, referralSource },
							{ NativeMethodArgumentUrlRouteName, urlRouteName }
						}),
					CreateProgramPresentationBundle(),
					new MvxRequestedBy(MvxRequestedByType.Bookmark)));
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Both lookups return null when the key is missing, which RunBehavior treats as absent.
		/// Subclasses may override either lookup.
		/// </summary>
		protected virtual string GetReferralSource(IDictionary<string, string> parameters)
		{
			parameters.TryGetValue(NativeMethodArgumentReferralSource, out var referralSource);
			return referralSource;
		}

		protected virtual string GetUrlRouteName(IDictionary<string, string> parameters)
		{
			parameters.TryGetValue(NativeMethodArgumentUrlRouteName, out var urlRouteName);
			return urlRouteName;
		}

		private IMvxBundle CreateProgramPresentationBundle()
		{
			var presentationBundle = ShireViewParams.AnimateTransition(false);
			return presentationBundle;
		}

		protected void ShowLoadError(IBehaviorContext context)
		{
			// Shows the library load-error text no matter which value was missing.
			context.ShowSimpleConfirmationDialog(AppStrings.error, AppStrings.library_load_error, null, false);
		}
	}
}
