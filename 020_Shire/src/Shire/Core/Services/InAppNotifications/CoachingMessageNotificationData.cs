/*
 * Describes one queued coaching notification: whether it came from a smart-adjust or an
 * active-pulse trigger, which trigger it was, and optional message variables. The text itself
 * isn't stored. Message asks an IHowlService for it on demand. The display duration depends on
 * whether the trigger is a system notification. IsDuplicateMessage lets callers detect a repeat of
 * the same trigger.
 */
using System;
using System.Collections.Generic;
using Shire.Core.Services.Howl;

namespace Shire.Core.Services.InAppNotifications
{
    public class CoachingMessageNotificationData : NotificationData
    {
        /// <summary>
        /// Duration for system notifications. Other notifications get DefaultNotificationTime from
        /// the base class.
        /// </summary>
        public static readonly TimeSpan DefaultSystemNotificationTime = TimeSpan.FromSeconds(7);
        /// <summary>
        /// Only the field matching TriggerType is meaningful. The other stays at its enum default.
        /// </summary>
        private readonly HowlSmartAdjustType smartAdjustNotification;
        private readonly HowlActivePulseType activePulseNotification;
        private readonly Dictionary<string, string> messageVariables;
        
        public HowlTriggerType TriggerType { get; private set; }
        
        public bool RequiresArrowUp => TriggerType == HowlTriggerType.ActivePulse && activePulseNotification == HowlActivePulseType.ScaleUp;
        public bool RequiresArrowDown => TriggerType == HowlTriggerType.ActivePulse && activePulseNotification == HowlActivePulseType.ScaleDown;

        /// <summary>
        /// A default TriggerType (SystemNotification) also counts as system. Because &amp;&amp;
        /// binds tighter than ||, each trigger type checks only its own field.
        /// </summary>
        public bool IsSystemNotification =>  TriggerType == default(HowlTriggerType) ||
                                            TriggerType == HowlTriggerType.SmartAdjust && smartAdjustNotification.IsSystemNotification() || 
                                            TriggerType == HowlTriggerType.ActivePulse && activePulseNotification.IsSystemNotification();

        /// <summary>
        /// Takes an explicit duration instead of calling SetDuration, and stores no message
        /// variables.
        /// </summary>
        public CoachingMessageNotificationData(HowlSmartAdjustType smartAdjustNotification, TimeSpan timeSpan) : base(timeSpan)
        {
            TriggerType = HowlTriggerType.SmartAdjust;
            this.smartAdjustNotification = smartAdjustNotification;
        }
        
        /// <summary>
        /// SetDuration runs last because IsSystemNotification reads the fields set before it.
        /// </summary>
        public CoachingMessageNotificationData(HowlSmartAdjustType smartAdjustNotification, Dictionary<string, string> messageVariables = null)
        {
            TriggerType = HowlTriggerType.SmartAdjust;
            this.smartAdjustNotification = smartAdjustNotification;
            this.messageVariables = messageVariables;
            SetDuration();
        }
        
        public CoachingMessageNotificationData(HowlActivePulseType activePulseNotification, Dictionary<string, string> messageVariables = null)
        {
            TriggerType = HowlTriggerType.ActivePulse;
            this.activePulseNotification = activePulseNotification;
            this.messageVariables = messageVariables;
            SetDuration();
        }
      
        /// <summary>
        /// Forwards the stored variables to the service, which returns empty strings for unknown
        /// triggers. Any other trigger type also yields empty strings.
        /// </summary>
        public (string message, string action) Message(IHowlService howl)
        {
            switch(TriggerType)
            {
                case HowlTriggerType.SmartAdjust: return howl.GetTriggerNotification(smartAdjustNotification, messageVariables);
                case HowlTriggerType.ActivePulse: return howl.GetTriggerNotification(activePulseNotification, messageVariables);
            }

            return ("", "");
        }

        public bool IsMessage(HowlSmartAdjustType type)
        {
            return TriggerType == HowlTriggerType.SmartAdjust && smartAdjustNotification == type;
        }

        public bool IsMessage(HowlActivePulseType type)
        {
            return TriggerType == HowlTriggerType.ActivePulse && activePulseNotification == type;
        }

        /// <summary>
        /// Duplicates are only coaching notifications with the same trigger type and trigger.
        /// Message variables and duration are not compared.
        /// </summary>
        public override bool IsDuplicateMessage(NotificationData notification)
        {
            if (!(notification is CoachingMessageNotificationData))
            {
                return false;
            }

            var other = (CoachingMessageNotificationData)notification;

            if (other.TriggerType != TriggerType)
            {
                return false;
            }

            switch (TriggerType)
            {
                case HowlTriggerType.SmartAdjust: return smartAdjustNotification == other.smartAdjustNotification;
                case HowlTriggerType.ActivePulse: return activePulseNotification == other.activePulseNotification;
            }

            return false;
        }

        /// <summary>
        /// For example, AdaptivePaused gets 7 seconds, while StartOfWarmup gets the base default.
        /// </summary>
        private void SetDuration()
        {
            if (IsSystemNotification)
            {
                Duration = DefaultSystemNotificationTime;
            }
            else
            {
                Duration = DefaultNotificationTime;
            }
        }

        /// <summary>
        /// Log-friendly form showing the Id, the trigger that applies and the duration.
        /// </summary>
        public override string ToString()
        {
            switch (TriggerType)
            {
                case HowlTriggerType.SmartAdjust: return $"[Coach: Id={Id} SmartAdjust={smartAdjustNotification} Duration={Duration}]";
                case HowlTriggerType.ActivePulse: return $"[Coach: Id={Id} ActivePulse={activePulseNotification} Duration={Duration}]";
            }

            return $"[Coach: Id={Id} UNKNOWN Duration={Duration}]";
        }
    }
}
