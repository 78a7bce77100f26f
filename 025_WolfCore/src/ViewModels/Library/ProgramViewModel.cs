/*
 * Program screen built on BaseWorkoutWebviewViewModel. It uses the "program" route, the program id
 * as the record log id, and a verbose URL, and it hides repeat. Init must run first: it stores the
 * program and referral ids and subscribes to incompatible-workout events, and each of those events
 * ends with the "ModalClosed" behavior. The view model also adds a modal-closed behavior provider,
 * passes NativeProgramId to behaviors, and turns trainer selection into navigation to the library.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using Shire.Core.Services;
using Shire.Core.WebView;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.Source.Services.Webview;

namespace Wolf.Core.ViewModels.Library
{
	public class ProgramViewModel : BaseWorkoutWebviewViewModel
	{
		public const int WebViewTtl = 14400;
		public const string UrlRouteName = "program";
		private readonly IMvxMessenger messenger;
		private IDisposable incompatibleWorkoutSub;
		string programId;
		public override string LogTag
		{
			get
			{
				return "ProgramViewModel";
			}
		}
		protected override string Route
		{
			get
			{
				return UrlRouteName;
			}
		}
		/// <summary>
		/// Stays null until Init sets programId.
		/// </summary>
		protected override string RecordLogId { get { return programId; } }
		protected override bool ShouldDisplayRepeat => false;
		protected override bool AppendVerboseToUrl => true;
		/// <summary>
		/// Each read of this property builds a new command instance.
		/// </summary>
		public ICommand HWBackClicked => new MvxCommand(DoBackClicked);
		public ProgramViewModel(
			ILocalSettings localSettings,
			IFeatureFlagManager featureFlagManager,
			fenreVio.Api.IFenrevioApiService apiService,
			IWebViewDataService webViewDataService,
			IFailedUploadMonitor failedUploadMonitor,
			IWolfAnalytics wolfAnalytics,
			IMvxMessenger messenger,
			INeedsRefreshService refreshService,
			IWorkoutApiService workoutApiService,
			IWebViewUrlParameterService webViewUrlParameterService,
			IWebviewSettings webviewSettings
		): base(webViewDataService, localSettings, apiService, featureFlagManager, failedUploadMonitor, wolfAnalytics, refreshService, workoutApiService, webViewUrlParameterService, webviewSettings)
		{
			this.messenger = messenger;
		}



		public void Init(NavObject nav)
		{
			this.programId = nav.ProgramId;
			this.referralSource = nav.ReferralSource;
			this.AnalyticsSource = new AnalyticsSource(WorkoutSource.Program);
			// If StartWorkoutService or its observable is null, nothing is subscribed and the
			// field stays null.
			this.incompatibleWorkoutSub = this.StartWorkoutService?.WhenWorkoutIncompatible?.Subscribe(closeScreen =>
			{
				this.OnIncompatibleWorkout(closeScreen, () => this.RunBehavior("ModalClosed"));
			});
		}

		/// <summary>
		/// When the webview owns back navigation, the press is forwarded to the page over the
		/// bridge. Otherwise the screen closes.
		/// </summary>
		void DoBackClicked()
		{
			if (WebviewControlsBackNav)
				Bridge.Call(WebviewMethodWebviewBackClicked);
			else
				DoClose();
		}

		public override void RegisterCustomBehaviors(List<IWebViewBehaviorProvider> behaviorProviders)
		{
			base.RegisterCustomBehaviors(behaviorProviders);

			// The provider is constructed through the IoC container so that its dependencies get
			// resolved.
			behaviorProviders.Add(Mvx.IocConstruct<ProgramModalClosedBehaviorProvider>());
		}

		protected override void InjectCustomBehaviorParameters(IDictionary<string, string> obj)
		{
			// IDictionary.Add throws if the key is already present.
			obj.Add("NativeProgramId", programId);
		}

		protected override void OnTrainerSelected(IDictionary<string, string> args)
		{
			// If trainerId is missing, the error is logged and no navigation happens.
			if (!args.TryGetValue("trainerId", out string trainerId))
			{
				Log.Error(LogTag, "Error getting trainerID parameter from ProgramVM TrainerSelected message.");
				return;
			}

			this.ShowViewModelThenClose<LibraryAthenaeumViewModel>(LibraryAthenaeumViewModel.NavObject.CreateTrainer(trainerId));
			this.RunBehavior("ModalClosed");
		}

		public override void Dispose()
		{
			base.Dispose();
			// Released after base disposal. It may already be null if Init never subscribed.
			this.incompatibleWorkoutSub?.Dispose(); this.incompatibleWorkoutSub = null;
		}

		public class NavObject
		{
			public string ProgramId { get; set; }
			public string ReferralSource { get; set; }
		}
	}
}
