/*
 * Holds one scheduled message: a 7-bit day-of-week mask, an hour, a minute and single-byte text.
 * The day properties read and write single bits of DayMask through IsDayEnabled and EnableDay, and
 * Messages packs these fields into its byte stream.
 */
using System;
using Shire.Core.FitPro.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class Message
    {
        #region Members

        /// <summary>
        /// Bits 6 down to 0 stand for Sunday through Saturday; bit 7 is not touched by the day
        /// properties.
        /// </summary>
        public byte DayMask;

        #region Properties
        
        public bool IsEnabledSunday { get { return IsDayEnabled(0); } set { EnableDay(0, value); } }
    
        public bool IsEnabledMonday { get { return IsDayEnabled(1); } set { EnableDay(1, value); } }
    
        public bool IsEnabledTuesday { get { return IsDayEnabled(2); } set { EnableDay(2, value); } }
    
        public bool IsEnabledWednesday { get { return IsDayEnabled(3); } set { EnableDay(3, value); } }
    
        public bool IsEnabledThursday { get { return IsDayEnabled(4); } set { EnableDay(4, value); } }
    
        public bool IsEnabledFriday { get { return IsDayEnabled(5); } set { EnableDay(5, value); } }
    
        public bool IsEnabledSaturday { get { return IsDayEnabled(6); } set { EnableDay(6, value); } }

        #endregion

        public bool IsDayEnabled(int dayOfWeek)
        {
            // Sunday (0) is bit 6 (0x40) and Saturday (6) is bit 0 (0x01). dayOfWeek must stay
            // within 0-6 for the shift to land on a mask bit.
            return ((DayMask >> (6 - dayOfWeek) & 0x1) == 0x1);
        }

        public void EnableDay(int dayOfWeek, bool isEnabled)
        {
            var day = (byte) (0x1 << (6 - dayOfWeek));

            if (isEnabled)
                DayMask |= day;
            else if (IsDayEnabled(dayOfWeek))
                DayMask -= day;
        }
        
        public int Hour;
        
        public int Minute;
        
        public string Text;
        
        #endregion
        
        #region Methods
        
        public string Markdown()
        {
            // Setting bit 7 forces an 8-digit binary string, Substring drops that leading digit,
            // and a 0 is put in front. DayMask 0x05 gives 10000101, then 0000101, then 00000101
            // instead of 101.
            var bin = "0" + Convert.ToString(DayMask | 0x80, 2).Substring(1);
            return $"\n\n* Is Enabled Sunday: {IsEnabledSunday}\n* Is Enabled Monday: {IsEnabledMonday}\n* Is Enabled Tuesday: {IsEnabledTuesday}\n* Is Enabled Wednesday: {IsEnabledWednesday}\n* Is Enabled Thursday: {IsEnabledThursday}\n* Is Enabled Friday: {IsEnabledFriday}\n* Is Enabled Saturday: {IsEnabledSaturday}\n* Day Mask: {bin}\n* Hour: {Hour}\n* Minute: {Minute}\n* Text: {Text}";
        }

        #endregion
    }
}
