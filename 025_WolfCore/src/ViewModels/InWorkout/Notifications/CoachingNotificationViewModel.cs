/*
 * Fills a coaching notification view from its notification data. Init and
 * ReloadNotificationContent each call the base first, then InitializeRequiredData.
 * InitializeRequiredData starts the trainer lookup, runs the message and arrow setup
 * synchronously, and then awaits the lookup. The header shows a settings title for system
 * notifications, a generic coach title, or the workout trainer's name; the trainer is fetched from
 * the API once and then kept on the workout metadata. Selecting the action marks the data as acted
 * on only if the action was visible, and always dismisses the notification.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Newtonsoft.Json;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.Notifications
{
    public class CoachingNotificationViewModel : NotificationViewModel<CoachingMessageNotificationData>
    {
        readonly ILocalSettings localSettings;
        readonly IFenrevioApiService fenrevioApi;
        readonly IWorkoutSettings workoutSettings;

        /// <summary>
        /// Each read builds a new command.
        /// </summary>
        public ICommand ActionSelected =>
            new MvxCommand(DoActionSelected);

        public INC<bool> IsAlertNotification = new NC<bool>();
        public INC<string> TrainerImageUrl = new NC<string>();
        public INC<string> HeaderTitle = new NC<string>();
        public INC<string> Message = new NC<string>();
        public INC<string> ActionMessage = new NC<string>();
        public INC<bool> IsActionVisible = new NC<bool>();
        public INC<string> NotificationType = new NC<string>();
        /// <summary>
        /// TriggerType starts as ActivePulse and Arrow as None; InitCoachMessage and InitArrow
        /// overwrite them from Data.
        /// </summary>
        public INC<HowlTriggerType> TriggerType = new NC<HowlTriggerType>(HowlTriggerType.ActivePulse);
        public INC<CoachingNotificationArrow> Arrow = new NC<CoachingNotificationArrow>(CoachingNotificationArrow.None);
        public INC<bool> IsArrowVisible = new NC<bool>();

        public CoachingNotificationViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IInAppNotificationService notificationService,
            IHowlService howlService,
            IWorkoutSettings workoutSettings)
            : base(notificationService, howlService)
        {
            this.localSettings = localSettings;
            this.fenrevioApi = fenrevioApi;
            this.workoutSettings = workoutSettings;
        }

        public override async Task Init(string guid)
        {
            // The base initialization for the guid runs before the fields are filled, because the
            // setup below reads Data.
            await base.Init(guid).ConfigureAwait(false);
            await InitializeRequiredData().ConfigureAwait(false);
        }

        public async Task ReloadNotificationContent(string guid)
        {
            // Unlike Init, the base step here is a synchronous call, after which the same field
            // setup runs again.
            base.ReloadData(guid);
            await InitializeRequiredData().ConfigureAwait(false);
        }

        async Task InitializeRequiredData()
        {
            // Starting the trainer lookup first lets a possible API fetch overlap the synchronous
            // message and arrow setup. InitTrainer catches its own exceptions, so awaiting it only
            // waits for completion.
            var task = InitTrainer().ConfigureAwait(false);

            InitCoachMessage();
            InitArrow();

            await task;
        }

        public bool IsSystemNotification =>
            Data?.IsSystemNotification ?? false;

        async Task InitTrainer()
        {
            // System notifications get the settings title and skip the trainer lookup entirely.
            if (Data?.IsSystemNotification ?? false)
            {
                HeaderTitle.Value = AppStrings.notification_fenrevio_settings;
                return;
            }

            try
            {
                // This coach title stays when there is no workout, no trainer, or the fetch fails.
                HeaderTitle.Value = AppStrings.notification_fenrevio_coach;

                if (workoutSettings.WorkoutContainer?.Workout != null)
                {
                    var workout = workoutSettings.WorkoutContainer?.Workout;

                    // The fetch happens only when a trainer id exists and no image is set yet, so
                    // reloading an already-filled view model skips the API call.
                    if (workout?.Metadata?.TrainerId != null && TrainerImageUrl.Value == null)
                    {
                        try
                        {
                            // A trainer already on the metadata is reused; otherwise the fetched
                            // trainer is stored there, so later notifications for this workout
                            // skip the fetch.
                            workout.Metadata.Trainer = workout.Metadata.Trainer ??
                                                       await Trainer.Get(
                                                                        fenrevioApi,
                                                                        workout.Metadata.TrainerId)
                                                                    .ConfigureAwait(false);
                        }
                        catch (System.Exception e)
                        {
                            Log.Error(
                                nameof(Workout),
                                $"Workout Id: {workout.Id} " +
                                $"TrainerId: {workout.Metadata.TrainerId} " +
                                $"Unable to get trainer information: {e}",
                                e);
                        }
                    }

                    // The header becomes first and last name joined by a space; a null LastName
                    // leaves a trailing space.
                    if (workout?.Metadata?.Trainer != null)
                    {
                        TrainerImageUrl.Value = workout.Metadata.Trainer.ProfileImageThumbnailUrl;
                        HeaderTitle.Value = workout.Metadata.Trainer.FirstName + " " + workout.Metadata.Trainer.LastName;
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.Error(nameof(Workout), "Initialize trainer message error: " + e.Message, e);
            }
        }

        void InitCoachMessage()
        {
            // Without data, the message, action and trigger fields keep their earlier values.
            if (Data == null) 
                return;
            
            try
            {
                // ToUpper below is skipped if actionMessage is null, which leaves the action label
                // null and hidden.
                var (message, actionMessage) = Data.Message(howlService);
                Message.Value = message;
                ActionMessage.Value = actionMessage?.ToUpper();

                // Visibility is based on the raw action message, so an empty string hides the
                // action while ActionMessage is set to empty.
                IsActionVisible.Value = !string.IsNullOrEmpty(actionMessage);

                // Trigger types other than these two leave TriggerType and NotificationType
                // unchanged.
                if (Data?.TriggerType == HowlTriggerType.ActivePulse)
                {
                    TriggerType.Value = HowlTriggerType.ActivePulse;
                    NotificationType.Value = AppStrings.activepulse;
                }
                else if (Data?.TriggerType == HowlTriggerType.TrainingMode)
                {
                    TriggerType.Value = HowlTriggerType.TrainingMode;
                    NotificationType.Value = AppStrings.training_mode;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(nameof(Workout), "Initialize coach message error: " + e.Message, e);
            }
        }

        void InitArrow()
        {
            if (Data == null) 
                return;
            
            // Down takes priority when both flags are set; for example down true and up true gives
            // Down, and neither flag gives None.
            Arrow.Value = Data.RequiresArrowDown ?
                          CoachingNotificationArrow.Down :
                          Data.RequiresArrowUp ?
                          CoachingNotificationArrow.Up :
                          CoachingNotificationArrow.None;

            IsArrowVisible.Value = Arrow.Value != CoachingNotificationArrow.None;
        }

        void DoActionSelected()
        {
            // ActionHappened is set only while the action is shown; the notification is dismissed
            // in every case.
            if (Data != null && IsActionVisible.Value)
            {
                Data.ActionHappened = true;
            }

            DismissNotification();
        }
    }
}
