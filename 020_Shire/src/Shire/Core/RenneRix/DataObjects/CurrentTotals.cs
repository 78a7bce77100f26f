using Shire.Core.RenneRix.Communication;
using Shire.Core.FitPro.DataObjects;

namespace Shire.Core.RenneRix.DataObjects
{
    public class CurrentTotals : Totals
    {
        public CurrentTotals() { }

        public CurrentTotals(IRenneRixCommunication comm) : base(comm)
        {
            Parse(comm, sz: 3);
        }

        #region Static methods

        public static IRenneRixCommunication CreateReadRequest(Index index)
        {
            return new RenneRixCommunication(index.GetIndexesForFileType(Index.FileType.Goal)[0],
                true,
                Offset,
                44);
        }

        #endregion
    }
}
