
/*
 * Declares club-level local settings: a logout toggle, a metric default, maximum workout and pause
 * minutes, and a guest reset.
 */
namespace Wolf.Core.Services
{
    public interface IClubLocalSettings
    {
        bool DisableLogoutService { get; set; }
        bool ClubDefaultIsMetric { get; set; }
        int ClubMaxWorkoutTimeMinutes { get; set; }
        int ClubMaxPauseTimeMinutes { get; set; }
        void ResetGuestSettings();
    }
}
