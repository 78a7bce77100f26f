/*
 * Reads the whole day file at once: CreateReadRequest asks for seven 33-byte day records (231
 * bytes) from Offset in the first Day-type file, and Parse slices that one reply into seven
 * DailyDay objects appended to Days.
 */
using System.Collections.Generic;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using System;
using Pelrenia.Core.DataObjects;
using Shire.Core.FitPro.DataObjects;
using Index = Shire.Core.FitPro.DataObjects.Index;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DailyDays : WearableDataObject, IMarkdown
    {
        public readonly List<DailyDay> Days = new List<DailyDay>();

        public DailyDays() { }

        public DailyDays(FenreVioProCommunication comm, int year) : base(comm)
        {
            Parse(comm, year);
        }

        #region Static methods

        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Day)[0],
                true,
                Offset,
                7 * DailyDay.LengthOfDay);
        }

        public void Parse(FenreVioProCommunication comm, int year)
        {
            for (var i = 0; i < 7; i++) {
                // Record i starts at Offset + 33 * i, so the last one (i = 6) begins at Offset +
                // 198; every DailyDay gets the same year and adjusts it on its own.
                var offset = Offset + i * DailyDay.LengthOfDay;
                var day = new DailyDay(comm, year, offset);
                // Days is never cleared, so a second Parse call appends another seven entries.
                Days.Add(day);
            }
        }
        #endregion

        #region Strings / Markdown

        public virtual string Markdown()
        {
            var str = "## Day Results:\n\n";
            foreach (var day in Days)
            {
                str += day.Markdown() + "\n\n";
            }
            return str;
        }
        #endregion
    }
}
