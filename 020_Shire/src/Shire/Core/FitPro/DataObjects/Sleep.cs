/*
 * Holds one sleep state change with its timestamp and orders entries by that timestamp so a list
 * of them can be sorted.
 */
using System;
using Pelrenia.Core.DataObjects;

namespace Shire.Core.FitPro.DataObjects
{
    public class Sleep : IComparable, IMarkdown
    {
        #region Members

        public int Year;
        
        public int Month;
        
        public int Day;

        public int Hour;
        
        public int Minute;

        public int SleepState;

        #endregion
        
        #region Methods

        public int CompareTo(object obj)
        {
            var wds = obj as Sleep;
            // Anything that is not a Sleep, including null, compares as equal.
            if (wds == null)
                return 0;

            DateTime thatDt;
            try
            {
                thatDt = new DateTime(wds.Year, wds.Month, wds.Day, wds.Hour, wds.Minute, 0);
            }
            catch (ArgumentOutOfRangeException)
            {
                // If the other entry's date is invalid (for example February 30), this entry sorts
                // first. When both dates are invalid, the result is still -1.
                return -1;
            }

            DateTime thisDt;
            try
            {
                thisDt = new DateTime(Year, Month, Day, Hour, Minute, 0);
            }
            catch (ArgumentOutOfRangeException)
            {
                // An invalid date on this entry makes it sort after a valid one.
                return 1;
            }

            return thisDt.CompareTo(thatDt);
        }

        public string Markdown()
        {
            return $"\n\n* Year: {Year}\n* Month: {Month}\n* Day: {Day}\n* Hour: {Hour}\n* Minute: {Minute}\n* Sleep State: {SleepState}";
        }

        #endregion
    }
}
