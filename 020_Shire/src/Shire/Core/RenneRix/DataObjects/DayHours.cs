using System.Collections.Generic;
using Shire.Core.RenneRix.Communication;
using Pelrenia.Core.DataObjects;
using Shire.Core.FitPro.DataObjects;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DayHours : WearableDataObject, IMarkdown
    {
        public int Day;
        public int Month;
        public int Year;

        public readonly List<Hour> Hours = new List<Hour>();

        public DayHours(IRenneRixCommunication comm) : base(comm)
        {
            Parse(comm);
        }

        #region Static methods

        public static IRenneRixCommunication CreateReadRequest(Index index, int dayOfWeek)
        {
            var fileIndex = index.GetIndexesForFileType(Index.FileType.Hour)[dayOfWeek];
            return new RenneRixCommunication(fileIndex, true, 0, 572);
        }

        public void Parse(IRenneRixCommunication comm)
        {
            Day = comm.GetByteAtIndex(28);
            Month = comm.GetByteAtIndex(29);
            Year = comm.GetIntAtIndex(30, 2);

            for (var i = 0; i < 24; i++) {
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
