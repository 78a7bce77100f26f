/*
 * Loads trigger-based coaching notifications and hands out the text for a given trigger. Retrieve
 * asks the gateway for activePulse and smartAdjust notifications. On an empty result or an
 * exception, it falls back to an embedded JSON file whose texts are replaced with localized app
 * strings. The list is stored in messages, and the user's first name is written into it before
 * Retrieve completes. The GetTriggerNotification overloads convert enum triggers to strings, find
 * the matching entry and fill in caller variables. Until Retrieve has run, every lookup returns
 * empty strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.HowlNotifications;
using fenreVio.Logger;
using Shire.Core.Resources;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Newtonsoft.Json;

namespace Shire.Core.Services.Howl
{
    public static class HowlExtensions
    {
        /// <summary>
        /// Smart-adjust triggers that count as system notifications.
        /// CoachingMessageNotificationData uses this to give them the system display duration.
        /// </summary>
        public static bool IsSystemNotification(this HowlSmartAdjustType type)
        {
            switch (type)
            {
                case HowlSmartAdjustType.WorkoutSpeedLimitReached:
                case HowlSmartAdjustType.EndOfWarmup:
                case HowlSmartAdjustType.AdaptiveResumed:
                case HowlSmartAdjustType.AdaptivePaused: return true;
            }

            return false;
        }

        /// <summary>
        /// Among active-pulse triggers, only WorkoutNotOptimized counts as a system notification.
        /// </summary>
        public static bool IsSystemNotification(this HowlActivePulseType type)
        {
            switch (type)
            {
                case HowlActivePulseType.WorkoutNotOptimized: return true;
            }

            return false;
        }
    }

    public class HowlService : IHowlService
    {
        private readonly IFenrevioApiService fenrevioApiService;
        /// <summary>
        /// Entries from the last Retrieve; null before the first call. The first-name substitution
        /// changes these entries in place.
        /// </summary>
        private List<TriggerMessage> messages;
        /// <summary>
        /// Comma-separated trigger types sent with every gateway request.
        /// </summary>
        private readonly string triggerTypes = "activePulse,smartAdjust";
        /// <summary>
        /// Name of the embedded fallback JSON resource, used when the gateway returns nothing or
        /// fails.
        /// </summary>
        private static readonly string JsonDefaultFile = "Shire.Core.Source.Services.Howl.DefaultHowlNotifications.json";
#pragma warning disable CS0618
        /// <summary>
        /// Localized texts that replace the messages of each fallback entry, keyed by trigger name.
        /// A trigger name missing here makes PopulateHowlWithDefaultAppStrings log an error and
        /// leave that entry as loaded.
        /// </summary>
        protected readonly Dictionary<string, List<string>> TriggerNameToDefaultMessagesMapping = new Dictionary<string, List<string>>
        {
            {"active_pulse_warmup", new List<string> {AppStrings.active_pulse_warmup_message_1}},
            {"scale_down", new List<string> {AppStrings.scale_down_message_1, AppStrings.scale_down_message_2}},
            {"scale_up", new List<string> {AppStrings.scale_up_message_1}},
            {"workout_not_active_pulse_optimized", new List<string> {AppStrings.workout_not_active_pulse_optimized_message_1}},
            {"end_of_cooldown", new List<string> {AppStrings.end_of_cooldown_message_1}},
            {"first_manual_adjustment", new List<string> {AppStrings.first_manual_adjustment_message_1}},
            {"max_speed_limits_reached", new List<string> {AppStrings.max_speed_limits_reached_message_1}},
            {"speed_governor_limits_reached", new List<string> {AppStrings.speed_governor_limits_reached_message_1}},
            {"start_of_warmup", new List<string> {AppStrings.start_of_warmup_message_1}},
            {"turn_off_adaptive_training", new List<string> {AppStrings.turn_off_adaptive_training_message_1}},
            {"turn_on_adaptive_training", new List<string> {AppStrings.turn_on_adaptive_training_message_1}}
        };

        /// <summary>
        /// Button labels for fallback entries that have an action. Triggers absent here keep
        /// whatever ActionMessage the JSON gave them.
        /// </summary>
        protected readonly Dictionary<string, string> TriggerNameToDefaultActionMessageMapping = new Dictionary<string, string>
        {
            { "workout_not_active_pulse_optimized", AppStrings.workout_not_active_pulse_optimized_button },
            { "max_speed_limits_reached", AppStrings.speed_limit_button },
            { "speed_governor_limits_reached", AppStrings.speed_limit_button  },
            { "start_of_warmup", AppStrings.start_of_warmup_button },
            { "turn_off_adaptive_training", AppStrings.turn_off_adaptive_training_button  },
            { "turn_on_adaptive_training", AppStrings.turn_on_adaptive_training_button  }
        };
#pragma warning restore CS0618
        public HowlService(IFenrevioApiService fenrevioApiService)
        {
            this.fenrevioApiService = fenrevioApiService;
        }

        /// <summary>
        /// Must complete before any GetTriggerNotification call returns real text. Calling it again
        /// replaces the stored list.
        /// </summary>
        public async Task Retrieve(List<string> workoutNotificationFilters, string consoleType, string languageCode)
        {
            HowlNotifications notifications;
            try
            {
                // A null filter list is sent as an empty string; a list ["a", "b"] becomes "a,b".
                // A null console type is likewise sent as empty.
                string filterString = workoutNotificationFilters != null ? string.Join(",", workoutNotificationFilters) : string.Empty;
                notifications = await fenrevioApiService.GatewayService.HowlNotifications(languageCode, consoleType ?? string.Empty, triggerTypes, filterString)
                    .ConfigureAwait(false);

                // A null or empty list is treated like a failure, so the fallback is used.
                if (notifications.TriggerBasedNotifications == null || notifications.TriggerBasedNotifications.Count == 0)
                {
                    Log.Error("Workout", "ERROR empty notifications coming back from howl service. Using default.");
                    notifications = LoadDefaultHowl(JsonDefaultFile);
                }
            }
            catch (Exception e)
            {
                // Both paths assign notifications. LoadDefaultHowl returns an empty
                // HowlNotifications instead of throwing if the resource can't be read.
                notifications = LoadDefaultHowl(JsonDefaultFile);
                Log.Error("Workout", "ERROR unable to get howl notifications and loaded default howl notifications: " + e.Message, e);
            }

            messages = notifications.TriggerBasedNotifications;

            // Runs after messages is assigned because it edits the stored entries. Its failures
            // are logged and don't fail Retrieve.
            await LanguageTokenizing().ConfigureAwait(false);
        }

        /// <summary>
        /// The public overloads convert the trigger type and trigger with ToEnumMemberAttrValue.
        /// These strings must equal an entry's TriggerType and TriggerName.
        /// </summary>
        public (string notification, string action) GetTriggerNotification(HowlSmartAdjustType type)
        {
            return GetTriggerNotification(HowlTriggerType.SmartAdjust.ToEnumMemberAttrValue(), type.ToEnumMemberAttrValue());
        }

        public (string notification, string action) GetTriggerNotification(HowlActivePulseType type)
        {
            return GetTriggerNotification(HowlTriggerType.ActivePulse.ToEnumMemberAttrValue(), type.ToEnumMemberAttrValue());
        }

        public (string notification, string action) GetTriggerNotification(HowlSmartAdjustType type, Dictionary<string, string> messageVariables)
        {
            return GetTriggerNotification(HowlTriggerType.SmartAdjust.ToEnumMemberAttrValue(), type.ToEnumMemberAttrValue(), messageVariables);
        }

        public (string notification, string action) GetTriggerNotification(HowlActivePulseType type, Dictionary<string, string> messageVariables)
        {
            return GetTriggerNotification(HowlTriggerType.ActivePulse.ToEnumMemberAttrValue(), type.ToEnumMemberAttrValue(), messageVariables);
        }

        private (string message, string action) GetTriggerNotification(string triggerType, string trigger, Dictionary<string, string> messageVariables = null)
        {
            // The first entry matching both strings wins. string.Equals here is ordinal and
            // case-sensitive.
            var triggerMessage = messages?.FirstOrDefault(x => 
                x.TriggerType.Equals(triggerType) && 
                x.TriggerName.Equals(trigger));

            // Reached for unknown triggers or before Retrieve (messages is null). Returns empty
            // message and action instead of throwing.
            if (triggerMessage == null)
            {
                Log.Warn("Api", "Warning howl message does not exist:  triggerType=" + triggerType + "  trigger=" + trigger);
                return ("","");
            }

            var message = triggerMessage.NextMessage();

            if (messageVariables != null)
            {
                message = MessageVariablesTokenizing(message, messageVariables);
            }

            // A null action becomes "" so callers get an empty label instead of null.
            var action = triggerMessage.ActionMessage == null ? "" : triggerMessage.ActionMessage;

            return (message, action);
        }

        private string MessageVariablesTokenizing(string message, Dictionary<string, string> messageVariables)
        {
            var messageResult = message;

            foreach(var item in messageVariables)
            {
                // Each {key} placeholder is replaced literally. With {"speed": "5"}, "Go {speed}
                // mph" becomes "Go 5 mph". Placeholders with no matching key stay in the text.
                messageResult = messageResult.Replace("{" + item.Key + "}", item.Value);
            }

            return messageResult;
        }

        /// <summary>
        /// Replaces the {{FIRSTNAME}} token in all messages with the current user's first name.
        /// </summary>
        private async Task LanguageTokenizing()
        {
            try
            {
                // Reads the current user once for all entries. A null messages list throws in the
                // loop and is logged by the catch below.
                User user = await User.GetMe(fenrevioApiService, true).ConfigureAwait(false);
                foreach(TriggerMessage message in messages)
                {
                    message.LanguageTokenizing("{{FIRSTNAME}}", user.Firstname);
                }
            }
            catch (Exception e)
            {
                Log.Error("Workout", e.Message);
            }
        }

        /// <summary>
        /// Reads, parses and localizes the fallback notifications. Any failure is logged and yields
        /// an empty HowlNotifications.
        /// </summary>
        protected HowlNotifications LoadDefaultHowl(string jsonFile)
        {
            try
            {
                var jsonString = EmbeddedResourceUtil.ReadEmbeddedResourceText(typeof(HowlService), jsonFile);
                var hardcodedList = JsonConvert.DeserializeObject<HowlNotifications>(jsonString);
                // Replaces the JSON's texts with localized app strings before the list is
                // returned.
                PopulateHowlWithDefaultAppStrings(hardcodedList);
                return hardcodedList;
            }
            catch(Exception e)
            {
                Log.Error("Workout", "Error loading json configuration file", e);
            }

            return new HowlNotifications();
        }

        private void PopulateHowlWithDefaultAppStrings(HowlNotifications howlNotifications)
        {
            foreach (var howlRequest in howlNotifications.TriggerBasedNotifications)
            {
                try
                {
                    // The indexer throws for a trigger name missing from the mapping. The
                    // per-entry catch confines that to this entry, so the others still get their
                    // strings.
                    howlRequest.Messages = TriggerNameToDefaultMessagesMapping[howlRequest.TriggerName];
                    if (TriggerNameToDefaultActionMessageMapping.ContainsKey(howlRequest.TriggerName))
                    {
                        howlRequest.ActionMessage = TriggerNameToDefaultActionMessageMapping[howlRequest.TriggerName];
                    }
                }
                catch (Exception e)
                {
                    // The ?? guard keeps the log call working even when the entry or its name is
                    // null.
                    Log.Error("Workout", "An error occurred finding appstring for " + (howlRequest?.TriggerName ?? "null") + " trigger", e);
                }
            }
        }
    }
}
