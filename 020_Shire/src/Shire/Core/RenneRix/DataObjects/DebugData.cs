using Shire.Core.RenneRix.Communication;
using Pelrenia.Core.DataObjects;
using Shire.Core.FitPro.DataObjects;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DebugData : WearableDataObject, IMarkdown
    {
        public byte[] DebugBytes = {};

        public DebugData() { }

        public DebugData(IRenneRixCommunication comm, FileHeader header) : base(comm)
        {
            Parse(comm, header);
        }

        #region Static methods

        public static IRenneRixCommunication CreateReadRequest(Index index, FileHeader header)
        {
            return new RenneRixCommunication(index.GetIndexesForFileType(Index.FileType.Debug)[0],
                true,
                Offset,
                header.FileSize);
        }

        public void Parse(IRenneRixCommunication comm, FileHeader header)
        {
            var bytes = new byte[header.FileSize-Offset];
            for(var i=0; i<header.FileSize - Offset; i++)
            {
                bytes[i] = comm.GetByteAtIndex(i);
            }
            DebugBytes = bytes;
        }
        #endregion

        #region Strings / Markdown
        public string Markdown()
        {
            return "## Debug Data\n\n" + System.BitConverter.ToString(DebugBytes);
        }
        #endregion
    }
}
