/*
 * Identifies in-workout widgets. The aliased names hold the same values as HRTarget, HRMyZones,
 * FAB and Notification, so CoachingNotification and InAppNotification compare equal to
 * Notification and to each other.
 */
namespace Wolf.Core.ViewModels.InWorkout.Widgets {
    public enum WidgetType {
        None,
        LeftSlider,
        RightSlider,
        HRTarget,
        HRMyZones,
        Leaderboard,
        Notification,
        Header,
        StatsHeader,
        ChartsHeader,
        FAB,
        HRBadge,
        CenterNotifications,
        ConstantWatts,
        ClosedCaptions,
        HeartRateTargetWidget = HRTarget, HeartRateZonesWidget = HRMyZones, FabPlayButton = FAB, CoachingNotification = Notification, InAppNotification = Notification,
        DashboardInfo,
        NotificationContainer,
    }
}
