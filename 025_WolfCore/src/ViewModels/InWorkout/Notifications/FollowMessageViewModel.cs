/*
 * Drives the follow message banner and posts follow-workout notifications. ShowMessage loads
 * FollowNotificationData by guid and picks a localized message for its type. For training-mode
 * messages it also subscribes to scaling-mode changes, so leaving training mode hides the message
 * and acts on it. CheckDecorators tracks whether the user is overriding the workout; when an
 * override starts, it posts a Generic or TrainingMode notification and watches for its removal. On
 * that removal, user overrides are disabled, and a Generic notification also turns training mode
 * on. Dispose releases both subscriptions.
 */
using System;
using System.Windows.Input;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.Notifications
{
    public class FollowMessageViewModel 
        : ShireBaseViewModel
        , IFollowMessageViewModel
    {
        /// <summary>
        /// Active only while a training-mode message waits for the mode to change.
        /// </summary>
        IDisposable scalingModeChangedSub;

        readonly IInAppNotificationService notificationService;
        readonly IWorkoutFeatureService workoutFeatureService;
        readonly IWorkoutRunner runner;

        /// <summary>
        /// Data of the message last shown; DoActionSelected acts on this, not on notifications
        /// posted by PostFollowWorkoutNotification.
        /// </summary>
        FollowNotificationData data;
        readonly bool isVideoWorkout;

        /// <summary>
        /// True from the moment an override period's notification is posted until a non-overriding
        /// CheckDecorators call resets it.
        /// </summary>
        bool notFollowingWorkout;
        /// <summary>
        /// Id of the posted follow notification; removals are matched against it, and it is cleared
        /// once seen.
        /// </summary>
        string followWorkoutGuid;
        IDisposable notificationSub;

        /// <summary>
        /// Each read builds a new command.
        /// </summary>
        public ICommand ActionSelected =>
            new MvxCommand(DoActionSelected);

        public INC<FollowNotificationData.FollowNotificationType> NotificationType =
            new NC<FollowNotificationData.FollowNotificationType>(FollowNotificationData.FollowNotificationType.PausedWorkoutFollow);

        public INC<string> Message = new NC<string>();

        public INC<bool> IsMessageVisible = new NC<bool>();

        public FollowMessageViewModel(
            IInAppNotificationService notificationService,
            IWorkoutFeatureService workoutFeatureService,
            IWorkoutRunner runner,
            bool isVideoWorkout)
        {
            this.isVideoWorkout = isVideoWorkout;
            this.notificationService = notificationService;
            this.workoutFeatureService = workoutFeatureService;
            this.runner = runner;
        }

        public void ShowMessage(string guid)
        {
            data = notificationService.Get<FollowNotificationData>(guid);
            NotificationType.Value = data.NotificationType;
            DetermineMessage();

            if (NotificationType.Value == FollowNotificationData.FollowNotificationType.TrainingMode)
            {
                ListenForModeChangesToDismiss();
            }
            
            IsMessageVisible.Value = true;
        }

        public void DismissMessage()
        {
            IsMessageVisible.Value = false;
        }

        void ListenForModeChangesToDismiss()
        {
            // Disposing any earlier subscription keeps a single handler when a training-mode
            // message is shown again.
            scalingModeChangedSub?.Dispose();
            scalingModeChangedSub = workoutFeatureService.WhenScalingModeChanged.Subscribe(ScalingModeChanged);
        }

        void ScalingModeChanged(ScalingMode newScalingMode)
        {
            // Staying in training mode keeps the message. Any other mode ends the subscription,
            // hides the message, and marks the data as acted on before dismissing it.
            if (newScalingMode != ScalingMode.TrainingMode)
            {
                scalingModeChangedSub?.Dispose();
                scalingModeChangedSub = null;

                DismissMessage();
                DoActionSelected();
            }
        }

        void DetermineMessage()
        {
            // A type with no case here leaves Message at its previous value.
            switch (NotificationType.Value)
            {
                case FollowNotificationData.FollowNotificationType.GearFollow:
                    Message.Value = AppStrings.notification_follow_gear;
                    break;

                case FollowNotificationData.FollowNotificationType.InclineFollow:
                    Message.Value = AppStrings.notification_follow_incline;
                    break;

                case FollowNotificationData.FollowNotificationType.ResistanceFollow:
                    Message.Value = AppStrings.notification_follow_resistance;
                    break;

                case FollowNotificationData.FollowNotificationType.SpeedFollow:
                    Message.Value = AppStrings.notification_follow_speed;
                    break;

                case FollowNotificationData.FollowNotificationType.PausedWorkoutFollow:
                    Message.Value = AppStrings.notification_follow_workout;
                    break;

                case FollowNotificationData.FollowNotificationType.TrainingMode:
                    Message.Value = AppStrings.turn_on_training_mode;
                    break;

                case FollowNotificationData.FollowNotificationType.Generic:
                    Message.Value = LegacyMessage();
                    break;
            }
        }

        void DoActionSelected()
        {
            // Does nothing if no message has been shown yet.
            if (data != null)
            {
                data.ActionHappened = true;
                notificationService.Dismiss(data.Id);
            }
        }

        string LegacyMessage()
        {
            // The Generic text depends only on the video flag given to the constructor.
            return isVideoWorkout
                       ? AppStrings.follow_trainer
                       : AppStrings.follow_workout;
        }

        public void CheckDecorators(bool userOverriding)
        {
            // Returns early when smart adjust is available and the mode is not training mode. So
            // overrides raise a notification only when smart adjust is unavailable or training
            // mode is on.
            if (workoutFeatureService.IsSmartAdjustAvailableInWorkout() &&
                workoutFeatureService.ScalingMode != ScalingMode.TrainingMode) return;

            // Posts once per override period. For example, calls with true, true, false, true post
            // twice, because only the false call resets the flag.
            if (userOverriding && !notFollowingWorkout)
            {
                notFollowingWorkout = true;
                PostFollowWorkoutNotification();
            }
            else if (notFollowingWorkout && !userOverriding)
            {
                notFollowingWorkout = false;
            }
        }

        void PostFollowWorkoutNotification()
        {
            var notificationType = FollowNotificationData.FollowNotificationType.Generic;
            
            // TrainingMode is chosen only when smart adjust is available and the saved mode is not
            // Manual; otherwise the type stays Generic.
            if (workoutFeatureService.IsSmartAdjustAvailableInWorkout() &&
                workoutFeatureService.SavedScalingMode != ScalingMode.Manual)
            {
                notificationType = FollowNotificationData.FollowNotificationType.TrainingMode;
            }

            // This local is separate from the data field, so posting here does not change what
            // DoActionSelected acts on.
            var data = new FollowNotificationData(notificationType);

            followWorkoutGuid = data.Id;
            notificationService?.Post(data);

            // Replacing the subscription keeps one removal listener, which tracks only the newest
            // guid.
            notificationSub?.Dispose();
            notificationSub = notificationService?.NotificationChanges.Subscribe(LookForFollowWorkoutDismissed);
        }

        void LookForFollowWorkoutDismissed((NotificationChangeType changeType, NotificationData data) obj)
        {
            // Only removal of the posted notification counts; other change types and other ids are
            // ignored.
            if (obj.changeType == NotificationChangeType.Remove &&
                obj.data.Id.Equals(followWorkoutGuid))
            {
                followWorkoutGuid = null;
                notificationSub?.Dispose();
                notificationSub = null;
                
                // This runs once per posted notification, because the guid and subscription are
                // cleared just above.
                runner.DisableUserOverrides(true);

                if (obj.data is FollowNotificationData &&
                    ((FollowNotificationData) obj.data).NotificationType == FollowNotificationData.FollowNotificationType.Generic)
                {
                    // Removal of a Generic notification switches the workout into training mode;
                    // removal of a TrainingMode one does not.
                    workoutFeatureService.TurnMode(ScalingMode.TrainingMode, true);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Both subscriptions are released and nulled, so later Dispose calls do nothing
            // further with them.
            scalingModeChangedSub?.Dispose();
            scalingModeChangedSub = null;
            
            notificationSub?.Dispose();
            notificationSub = null;
        }
    }
}
