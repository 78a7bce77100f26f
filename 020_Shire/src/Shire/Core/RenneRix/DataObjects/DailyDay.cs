/*
 * Holds one day's totals from the day file: a month byte and a day byte followed by a Totals
 * block. The year comes from the caller and is adjusted while parsing. CreateReadRequest fetches
 * one 33-byte record, and DailyDays builds seven of these from a single read.
 */
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using System;
using Shire.Core.FitPro.DataObjects;
using Index = Shire.Core.FitPro.DataObjects.Index;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DailyDay : Totals
    {
        /// <summary>
        /// Size in bytes of one day record in the day file; record n starts at Offset + 33 * n.
        /// </summary>
        public const int LengthOfDay = 33;

        public const int Sunday = 0;
        public const int Monday = 1;
        public const int TuesdaY = 2;
        public const int Wednesday = 3;
        public const int Thursday = 4;
        public const int Friday = 5;
        public const int Saturday = 6;

        public int Month;
        public int Day;
        public int Year;
        public int Weekday;
        
        public bool FoundHours;

        public DailyDay(FenreVioProCommunication comm, int year, int offset = 0) : base(comm)
        {
            Year = year;
            Parse(comm, offset: offset, sz: 3);
        }

        public override void Parse(FenreVioProCommunication comm, int offset = 0, int sz = 3)
        {
            // Month and day come from the first two bytes of the record, and the totals start two
            // bytes later at offset + 2.
            Month = comm.GetByteAtIndex(offset);
            Day = comm.GetByteAtIndex(offset + 1);
           
            // If the month or day bytes do not form a valid date, the DateTime constructor throws
            // ArgumentOutOfRangeException, which is swallowed; base.Parse is then skipped, so the
            // totals for that day are not read.
            try
            {
                // The total may contain dates from the previous year if it ended
                // with Dec 31. Verify that the date created is not in the future
                var date = new DateTime(Year, Month, Day, 0, 0, 0, DateTimeKind.Local);
                if (date > DateTime.Today)
                    Year = Year - 1;
                base.Parse(comm, sz: 3, offset: offset+2);
            }
            catch(ArgumentOutOfRangeException)
            {

            }
        }

        #region Static methods

        public static FenreVioProCommunication CreateReadRequest(Index index, int dayOfWeek)
        {
            // dayOfWeek picks a record in the first Day-type file; for dayOfWeek 2 the read starts
            // at Offset + 66 and is 33 bytes long.
            var fileIndex = index.GetIndexesForFileType(Index.FileType.Day)[0];
            // Seven days in the day file, each 33 bytes long
            var offset = Offset + LengthOfDay * dayOfWeek;
            return new FitProCommunication(fileIndex, true, offset, LengthOfDay);
        }

        #endregion

        #region Strings / Markdown
        public override string FormattedString()
        {
            return $"{Month}/{Day}/{Year} {base.FormattedString()}";
        }

        public override string Markdown()
        {
            return $"#### Day: {Month}/{Day}/{Year}" + '\n' + MarkdownNoTitle();
        }
        #endregion
    }
}
