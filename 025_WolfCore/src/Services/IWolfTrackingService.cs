/*
 * Declares app-wide tracking state: first-run flags, first-launch and review dates, the last video
 * URL and view model type, and workout and dialog flags. It also keeps a per-user record of
 * completed onboarding, which can be cleared. IsFirstTime is nullable, so it can also be unset.
 */
using System;
using fenreVio.Api;

namespace Wolf.Core.Services
{
    public interface IWolfTrackingService
    {
        bool FirstRun { get; set; }
        bool? IsFirstTime { get; set; }
        DateTime? FirstTimeAppLaunchedTimestamp { get; }
        string LastRequestedVideoUrl { get; set; }
        DateTime LastReviewRequestDate { get; set; }
        bool IsInWorkout { get; }
        Type LatestViewModel { get; set; }
        bool IsLoadingWorkout { get; set; }
        bool IsRestartDialogShowing { get; set; }

        bool HasCompletedOnboarding(string userId);
        void SetCompletedOnboarding(string userId);
        void ClearCompletedOnboardingUsers();
    }
}
