/*
 * Carries the kind of a follow-related notification, built with a zero base duration. ToString
 * reports its Id and kind.
 */
using System;

namespace Shire.Core.Services.InAppNotifications
{
    public class FollowNotificationData : NotificationData
    {
        public readonly FollowNotificationType NotificationType;

        public FollowNotificationData(FollowNotificationType notificationType) : base(TimeSpan.Zero)
        {
            NotificationType = notificationType;
        }

        public override string ToString()
        {
            return $"[Follow: Id={Id} type={NotificationType}]";
        }

        /// <summary>
        /// Members have implicit values, so inserting one renumbers every member after it.
        /// </summary>
        public enum FollowNotificationType
        {
            Gear,
            Incline,
            Resistance,
            Speed,
            Workout,
            TurnOnTrainingMode,
            Legacy,
            PausedWorkoutFollow,
            TrainingMode,
            GearFollow,
            InclineFollow,
            ResistanceFollow,
            SpeedFollow,
            Generic,
            FollowNewRequest, FollowRequestApproved, Follower, Following, FollowingRequest
        }
    }
}
