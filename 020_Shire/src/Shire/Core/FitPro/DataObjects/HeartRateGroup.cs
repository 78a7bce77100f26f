/*
 * Holds one block of heart-rate readings taken at a fixed interval from a start hour and minute,
 * with the date and op code copied from its parent HeartRate. ToString renders the readings with a
 * running clock and starts a new hour heading whenever the minute rolls past 59.
 */
using System.Collections.Generic;
using System.Text;

namespace Shire.Core.FitPro.DataObjects
{
    public class HeartRateGroup
    {
        #region Members

        public readonly int day;
        
        public readonly int month;
        
        public readonly int year;
        
        public int hour;

        public int minute;
        
        public readonly HeartRate.OpCode opCode;

        public int interval;

        public readonly List<int> heartRates;

        #endregion
        #region Constructor

        public HeartRateGroup()
        {
            heartRates = new List<int>();
        }

        /// <summary>
        /// Copies only the date from the parent, so hour, minute and interval stay 0 until the
        /// caller sets them.
        /// </summary>
        public HeartRateGroup(HeartRate wearableHeartRate, HeartRate.OpCode opCode)
        {
            day = wearableHeartRate.Day;
            month = wearableHeartRate.Month;
            year = wearableHeartRate.Year;
            this.opCode = opCode;
            heartRates = new List<int>();
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Local copies let the running clock advance without changing the stored hour and
            // minute.
            var hr = hour;
            var min = minute;
            var build = new StringBuilder();

            build.Append($"\n\n**Op Code:** {opCode} {month}/{day}/{year} {hour}:{minute}\n\n **Interval:** {interval}\n\n**Hour {hour}** Heart Rates:\n\n");
            foreach (var item in heartRates)
            {
                build.Append($"{min}: {item}\n\n");
                // This is integer division. An interval of 300 advances 5 minutes per reading,
                // while any interval under 60 advances 0, so every reading then shows the same
                // minute.
                min += (interval/60);
                // Starting at minute 55 with a 5-minute step, the second reading reaches 60, which
                // wraps to 0 and opens an Hour heading one higher.
                if (min >= 60)
                {
                    min %= 60;
                    hr++;
                    build.Append($"\n\n**Hour {hr}:** Heart Rates:\n\n");
                }
            }
            return build.ToString();
        }

        #endregion
    }
}
