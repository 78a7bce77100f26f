/*
 * Reads one day's hourly data: CreateReadRequest picks the Hour-type file for the given dayOfWeek
 * and asks for 572 bytes from position 0, and Parse takes the date from bytes 28 to 31 and splits
 * the reply into 24 Hour records.
 */
using System.Collections.Generic;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DayHours : WearableDataObject, IMarkdown
    {
        public int Day;
        public int Month;
        public int Year;

        public readonly List<Hour> Hours = new List<Hour>();

        public DayHours(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm);
        }

        #region Static methods

        public static FenreVioProCommunication CreateReadRequest(Index index, int dayOfWeek)
        {
            // dayOfWeek indexes the list of Hour-type files directly, so it must be below the
            // number of such files.
            var fileIndex = index.GetIndexesForFileType(Index.FileType.Hour)[dayOfWeek];
            return new FitProCommunication(fileIndex, true, 0, 572);
        }

        public void Parse(FenreVioProCommunication comm)
        {
            Day = comm.GetByteAtIndex(28);
            Month = comm.GetByteAtIndex(29);
            // The year spans two bytes at positions 30 and 31.
            Year = comm.GetIntAtIndex(30, 2);

            for (var i = 0; i < 24; i++) {
                // Each hour record is 22 bytes, so hour 0 starts at Offset and hour 23 at Offset +
                // 506.
                var offset = Offset + i * 22;
                Hours.Add(new Hour(comm, offset));
            }
        }

        #endregion

        #region Strings / Markdown
        public string Markdown()
        {
            var str = "## Hour Results:\n\n###Date: " + Month + "/" + Day + "/" + Year + "\n\n";

            for (var i = 0; i < Hours.Count; i++) {
                str += "#### Hour " + i + ":\n\n" + Hours[i].MarkdownNoTitle() + "\n\n";
            }
            return str;
        }
        #endregion
    }
}
