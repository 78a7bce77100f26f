using System.Collections.Generic;
using Shire.Core.RenneRix.Communication;
using System;
using Pelrenia.Core.DataObjects;
using Shire.Core.FitPro.DataObjects;
using Index = Shire.Core.FitPro.DataObjects.Index;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DailyDays : WearableDataObject, IMarkdown
    {
        public readonly List<DailyDay> Days = new List<DailyDay>();

        public DailyDays() { }

        public DailyDays(IRenneRixCommunication comm, int year) : base(comm)
        {
            Parse(comm, year);
        }

        #region Static methods

        public static IRenneRixCommunication CreateReadRequest(Index index)
        {
            return new RenneRixCommunication(index.GetIndexesForFileType(Index.FileType.Goal)[0],
                true,
                Offset,
                7 * DailyDay.LengthOfDay);
        }

        public void Parse(IRenneRixCommunication comm, int year)
        {
            for (var i = 0; i < 7; i++) {
                var offset = Offset + i * DailyDay.LengthOfDay;
                var day = new DailyDay(comm, year, offset);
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
