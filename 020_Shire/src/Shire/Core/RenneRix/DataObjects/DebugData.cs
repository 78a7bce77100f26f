/*
 * Copies the debug file as raw bytes: CreateReadRequest asks for header.FileSize bytes from Offset
 * in the first Debug-type file, and Parse keeps FileSize minus Offset bytes so Markdown can print
 * them as hex.
 */
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.DataObjects
{
    public class DebugData : WearableDataObject, IMarkdown
    {
        public byte[] DebugBytes = {};

        public DebugData() { }

        public DebugData(FenreVioProCommunication comm, FileHeader header) : base(comm)
        {
            Parse(comm, header);
        }

        #region Static methods

        public static FenreVioProCommunication CreateReadRequest(Index index, FileHeader header)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Debug)[0],
                true,
                Offset,
                header.FileSize);
        }

        public void Parse(FenreVioProCommunication comm, FileHeader header)
        {
            // Bytes are taken from index 0 of the reply; a FileSize smaller than Offset gives a
            // negative array size, and the allocation throws.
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
            // BitConverter.ToString renders the bytes as hex pairs joined by hyphens, such as
            // 0A-FF.
            return "## Debug Data\n\n" + System.BitConverter.ToString(DebugBytes);
        }
        #endregion
    }
}
