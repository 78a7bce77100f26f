using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Shire.Core.Util.Events
{
    public class TimedEvent
    {
        private const string StartKey = "startTime";
        private const string EndKey = "endTime";
        private const string DurationKey = "durationSeconds";

        // Omitting Id, since it's encoded in the key.
        /// <summary> Time that the event was initialized. </summary>
        public DateTime Start { get; private set; }
        /// <summary> Time that the method finished it's call. </summary>
        public DateTime End { get; private set; }
        /// <summary> Total operation duration. </summary>
        public TimeSpan Duration => End.Subtract(Start);

        // We only want the event to send OR fail. Also protecting asynchronous key updates on the TimedEvent.
        private readonly SemaphoreSlim eventSemaphore = new SemaphoreSlim(1);

        /// <summary> Key for the particular event. </summary>
        public string Key { get; private set; }
        /** Key/Values for this event. Key must be alphanumeric (can include underscores), max 127 chars.
         * Value must be alphanumeric or decimal, or requires a type (like text or timestamp), max 128 chars.
         * Limit to 50 properties per event. */
        public Dictionary<string, object> Properties { get; private set; } = new Dictionary<string, object>();

        /// <summary>
        /// A caller-supplied dictionary becomes the Properties instance itself, not a copy, so
        /// later changes on either side are shared. Start is taken in UTC here.
        /// </summary>
        internal TimedEvent(string key, Dictionary<string, object> properties)
        {
            Key = key;
            if (properties != null)
            {
                Properties = properties;
            }
            Start = DateTime.UtcNow;
        }

        /// <summary>
        /// End moves on every call, but the start, end and duration properties are written only on
        /// the first call. They are not written at all if the caller already set those keys.
        /// </summary>
        internal async Task EndEvent()
        {
            await eventSemaphore.WaitAsync().ConfigureAwait(false);
            End = DateTime.UtcNow;
            AddClassProperties();
            eventSemaphore.Release();
        }

        private void AddClassProperties()
        {
            // Only want to set these on outbound send. Segment doesn't care about the order of the keys, so ok to insert directly.
            if (!Properties.ContainsKey(StartKey))
            {
                Properties[StartKey] = Start;
            }
            if (!Properties.ContainsKey(EndKey))
            {
                Properties[EndKey] = End;
            }
            if (!Properties.ContainsKey(DurationKey))
            {
                // Math.Round's default rounds halves to even: 2.6 s gives 3, and 2.5 s gives 2.
                Properties[DurationKey] = (int)Math.Round(Duration.TotalSeconds);
            }
        }
    }
}
