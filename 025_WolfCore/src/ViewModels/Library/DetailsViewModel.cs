/*
 * Backs a program details screen shown in a webview. Init copies the navigation values into fields
 * that the base class reads through the Route and RecordLogId overrides. Init also subscribes to
 * incompatible-workout notifications, and Dispose releases that subscription. The hardware back
 * button goes to the webview when the webview controls back navigation; otherwise it closes the
 * screen. Custom behaviors receive the program id, and a trainer selection from the webview opens
 * LibraryAthenaeumViewModel for that trainer and then runs the "ModalClosed" behavior.
 */
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.Api;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using static fenreVio.Api.DataObjects.Program;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Services;
using Wolf.Core.Analytics;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.PreWorkout;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.WebView;

namespace Wolf.Core.ViewModels.Library;

public class DetailsViewModel : BaseWorkoutWebviewViewModel
{
    public DetailsViewModel(IWebViewDataService webViewDataService, ILocalSettings localSettings, fenreVio.Api.IFenrevioApiService fenrevioApi, IFeatureFlagManager featureFlagManager, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics wolfAnalytics, INeedsRefreshService refreshService, IWorkoutApiService workoutApiService, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings)
        : base(webViewDataService, localSettings, fenrevioApi, featureFlagManager, failedUploadMonitor, wolfAnalytics, refreshService, workoutApiService, webViewUrlParameterService, webviewSettings)
    {
    }

    /// <summary>
    /// The value is in seconds: 60 * 60 * 4 = 14400.
    /// </summary>
    public const int ProgramWebviewTTL = 60 * 60 * 4; // 4 hours

    /// <summary>
    /// Created in Init and released in Dispose; it stays null if the start-workout service or its
    /// stream is null.
    /// </summary>
    private IDisposable? incompatibleWorkoutSub;

    public class NavObject
    {
        public string? Id { get; set; }
        public string? ReferralSource { get; set; }
        public string? UrlRouteName { get; set; }
        public string? DeepLink { get; set; }
    }

    private string? id;
    public string? UrlRouteName { get; set; }

    public override int WebviewTTL => 0;
    public override string LogTag => "DetailsViewModel";
    /// <summary>
    /// Uses the null-forgiving operator, so it has a value only after Init has copied UrlRouteName
    /// from the navigation object.
    /// </summary>
    protected override string Route => UrlRouteName!;
    protected override string? RecordLogId => id;
    protected override bool ShouldDisplayRepeat => false;
    protected override bool AppendVerboseToUrl => true;

    /// <summary>
    /// The fields are assigned before OnUrlsUpdated runs, so Route and RecordLogId already return
    /// this navigation's values at that point.
    /// </summary>
    public void Init(NavObject nav)
    {
        id = nav.Id;
        referralSource = nav.ReferralSource;
        DeepLink = nav.DeepLink;
        UrlRouteName = nav.UrlRouteName;
        AnalyticsSource = new AnalyticsSource(WorkoutSource.Program);
        OnUrlsUpdated(null);

        // The handler passes on closeScreen along with a callback that starts "ModalClosed"
        // without awaiting it.
        incompatibleWorkoutSub = StartWorkoutService?.WhenWorkoutIncompatible?.Subscribe(closeScreen =>
            this.OnIncompatibleWorkout(closeScreen, () => RunBehavior("ModalClosed").ConfigureAwait(false)));
    }

    /// <summary>
    /// A new MvxCommand is built each time the property is read.
    /// </summary>
    public ICommand HWBackClicked => new MvxCommand(DoBackClicked);

    void DoBackClicked()
    {
        if (WebviewControlsBackNav)
        {
            Bridge.Call(WebviewMethodWebviewBackClicked);
        }
        else
        {
            DoClose();
        }
    }

    public override void RegisterCustomBehaviors(List<IWebViewBehaviorProvider>? behaviorProviders)
    {
        base.RegisterCustomBehaviors(behaviorProviders);
        // Runs after the base registrations; a null list throws here because of the null-forgiving
        // operator.
        behaviorProviders!.Add(Mvx.IocConstruct<ProgramModalClosedBehaviorProvider>());
    }

    protected override void InjectCustomBehaviorParameters(IDictionary<string, string> parameters)
    {
        // Dictionary Add throws if "NativeProgramId" is already present; the value may be null
        // when the navigation had no Id.
        parameters.Add("NativeProgramId", id);
    }

    protected override void OnTrainerSelected(IDictionary<string, string> args)
    {
        // Without a trainerId the method logs and returns, so it neither navigates nor runs
        // "ModalClosed".
        if (!args.TryGetValue("trainerId", out var trainerId))
        {
            Log.Error(LogTag, "Error getting trainerID parameter from ProgramVM TrainerSelected message.");
            return;
        }

        ShowViewModelThenClose<LibraryAthenaeumViewModel>(LibraryAthenaeumViewModel.NavObject.CreateTrainer(trainerId));
        // Not awaited, so navigation does not wait for the behavior to finish.
        RunBehavior("ModalClosed").ConfigureAwait(false);
    }
    
    public override void Dispose()
    {
        base.Dispose();
        // Cleared after disposal so a second Dispose call does not dispose the subscription again.
        incompatibleWorkoutSub?.Dispose();
        incompatibleWorkoutSub = null;
    }
}
