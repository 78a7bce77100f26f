/*
 * Reads the wearable's running totals: CreateReadRequest asks for 44 bytes at Offset in the first
 * Goal-type file from the index, and the reply is parsed by the Totals parser with sz 3.
 */
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.DataObjects
{
    public class CurrentTotals : Totals
    {
        public CurrentTotals() { }

        public CurrentTotals(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm, sz: 3);
        }

        #region Static methods

        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Goal)[0],
                true,
                Offset,
                44);
        }

        #endregion
    }
}
