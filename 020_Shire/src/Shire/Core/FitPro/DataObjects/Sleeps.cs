/*
 * Decodes the sleep log into a sorted list of Sleep entries. Parse first checks the reply through
 * IsValidateResponse and takes the year from the two bytes at offset 37. It then reads 5-byte
 * records (month, day, hour, minute, state) from offset 44 until a zero month or offset 394, moves
 * December entries back a year when January entries are also present, and sorts. Markdown prints
 * each entry with a label for the known sleep states.
 */
using System.Collections.Generic;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class Sleeps : WearableDataObject, IMarkdown
    {
        #region Members

        public List<Sleep> SleepItems = new List<Sleep>();

        #endregion
        
        #region Constructor

        public Sleeps()
        {

        }

        public Sleeps(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm);
        }

        #endregion

        #region Static Methods

        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            // Requests 394 bytes from offset 0, covering the header and the record area that Parse
            // reads up to 394.
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Sleep)[0], true, 0, 394);
        }

        #endregion

        #region Methods

        public void Parse(FenreVioProCommunication comm)
        {
            // Throws instead of returning a partial list when the reply fails validation.
            if (!IsValidateResponse(comm))
                throw new System.Exception("sleep data is not valid");
            
            // Every entry is given the header year. Year-boundary entries are corrected before
            // sorting.
            var year = comm.GetIntAtIndex(37, 2);

            List<Sleep> sleeps = new List<Sleep>();

            
            var idx = 44;

            // The record area from 44 to 394 holds at most 70 five-byte records.
            while (idx < 394)
            {
                var wearableSleep = new Sleep();
                wearableSleep.Month = comm.GetByteAtIndex(idx++);

                // if Month is 0, we're done
                // note: Month is 1-based index
                if (wearableSleep.Month == 0)
                    break;

                wearableSleep.Year = year; // This is not technically correct for January 1 - 2 entry but it seems to hold true
                wearableSleep.Day = comm.GetByteAtIndex(idx++);
                wearableSleep.Hour = comm.GetByteAtIndex(idx++);
                wearableSleep.Minute = comm.GetByteAtIndex(idx++);
                wearableSleep.SleepState = comm.GetByteAtIndex(idx++);
                sleeps.Add(wearableSleep);
            }

            foreach (var sleep in sleeps)
            {
                // With header year 2024 and entries on December 31 and January 1, the December
                // entry becomes 2023. Without any January entry, December keeps 2024.
                if (sleep.Month == 12)
                {
                    foreach (var sleep2 in sleeps)
                    {
                        if (sleep2.Month == 1)
                        {
                            sleep.Year--;
                            break;
                        }
                    }
                }
            }

            // Sorting happens after the year correction, so previous December entries sort
            // before January ones.
            sleeps.Sort();

            // The list is replaced, not appended to, on each Parse.
            SleepItems = sleeps;
        }

        public bool IsValidateResponse(FenreVioProCommunication comm)
        {
            var year = comm.GetIntAtIndex(37, 2);
            // A year outside 2015-2050 marks the whole reply as invalid.
            if (year < 2015 || year > 2050)
            {
                return false;
            }

            // Checks every 5-byte slot up to the end of the response. A zero-month slot marks
            // the end of the entries, so checking stops there.
            for (int i = 44, b = comm.ResponseBytesClean.Length; i < b; i += 5)
            {
                var month = comm.GetByteAtIndex(i);
                if (month == 0)
                    break;
                var day = comm.GetByteAtIndex(i + 1);

                // Valid months are 1-12 and valid days are 1-31. The day is not checked against
                // the month's length, so February 31 passes here and is handled later by
                // Sleep.CompareTo.
                var c = (month <= 0 || month >= 13);

                var d = (day <= 0 || day > 31);

                if (c || d)
                {
                    return false;
                }
            }

            return true;
        }

        public string Markdown()
        {
            var retVal = "### Sleep Results: ";

            foreach (var sleep in SleepItems)
            {
                var dt = $"{sleep.Month}/{sleep.Day}/{sleep.Year} {sleep.Hour}:{sleep.Minute:D2}";
                retVal+= $"\n\n**{dt}:** {sleep.SleepState}";

                // States other than 0, 1 and 2 print only their number.
                switch (sleep.SleepState)
                {
                    case 0: retVal += " (woke up)";
                        break;
                    case 1: retVal += " (entered light sleep)";
                        break;
                    case 2: retVal += " (entered deep sleep)";
                        break;
                }
            }

            return retVal;
        }

        #endregion
    }
}
