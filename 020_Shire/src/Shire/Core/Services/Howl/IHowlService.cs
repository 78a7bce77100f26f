/*
 * Defines the coaching trigger vocabulary and the contract of the service that supplies
 * notification text. Most enum members carry an EnumMember value used as their string name. The
 * service's lookup and default-string maps match these strings against entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Shire.Core.Services.Howl
{
    /// <summary>
    /// SystemNotification is the first member and so the default value.
    /// CoachingMessageNotificationData treats a default trigger type as a system notification.
    /// </summary>
    public enum HowlTriggerType
    {
        [EnumMember(Value = "system_notification")]
        SystemNotification,
        [EnumMember(Value = "adaptive_training")] SmartAdjust,
        [EnumMember(Value = "active_pulse")] ActivePulse,
        /// <summary>
        /// Alias with the same value as SmartAdjust. Switches and comparisons can't tell the two
        /// apart.
        /// </summary>
        TrainingMode = SmartAdjust
    }

    public enum HowlSmartAdjustType
    {
        // This is here as it is used when AST is toggled manually, but not for normal operating procedure
        [EnumMember(Value = "first_manual_adjustment")]
        ManualAdjustment,

        [EnumMember(Value = "start_of_warmup")]
        StartOfWarmup,
        [EnumMember(Value = "end_of_cooldown")]
        EndOfCooldown,
        [EnumMember(Value = "speed_governor_limits_reached")]
        SpeedGovernorLimitsReached,
        [EnumMember(Value = "max_speed_limits_reached")]
        MaxSpeedUserOverride,
        [EnumMember(Value = "turn_off_adaptive_training")]
        TurnOffSmartAdjust,
        [EnumMember(Value = "turn_on_adaptive_training")]
        TurnOnSmartAdjust,
        // system notifications (HowlExtensions.IsSystemNotification)
        [EnumMember(Value = "workout_speed_limit_reached")]
        WorkoutSpeedLimitReached,
        [EnumMember(Value = "end_of_warmup")]
        EndOfWarmup,
        [EnumMember(Value = "adaptive_resumed")]
        AdaptiveResumed,
        [EnumMember(Value = "adaptive_paused")]
        AdaptivePaused,
        /// <summary>
        /// Has no EnumMember value and is not among the system notifications.
        /// </summary>
        HowlResult
    }


    public enum HowlActivePulseType
    {
        [EnumMember(Value = "active_pulse_warmup")]
        ActivePulseWarmup,
        [EnumMember(Value = "scale_up")] ScaleUp,
        [EnumMember(Value = "scale_down")] ScaleDown,

        [EnumMember(Value = "workout_not_active_pulse_optimized")]
        WorkoutNotOptimized,
        /// <summary>
        /// AddSpeedLevel and SubtractSpeedLevel carry no EnumMember value, unlike the triggers
        /// above them.
        /// </summary>
        AddSpeedLevel,
        SubtractSpeedLevel
    }

    /// <summary>
    /// Retrieve fills the store that the GetTriggerNotification overloads read. Each overload
    /// returns the message and an action label, both possibly empty.
    /// </summary>
    public interface IHowlService
    {
        Task Retrieve(List<string> workoutNotificationFilters, string consoleType, string languageCode);
        (string notification, string action) GetTriggerNotification(HowlSmartAdjustType type);
        (string notification, string action) GetTriggerNotification(HowlActivePulseType type);
        (string notification, string action) GetTriggerNotification(HowlSmartAdjustType type, Dictionary<string, string> messageVariables);
        (string notification, string action) GetTriggerNotification(HowlActivePulseType type, Dictionary<string, string> messageVariables);
    }
}
