using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using System;
using Pelrenia.Core.DataObjects;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.DataObjects
{
    /// <summary>
    /// Read Only - never send this back to the server, or you will get an odd value in the index, which will cause you to not be able to read data.
    /// </summary>
    public class FileHeader : WearableDataObject, IMarkdown
    {
        public string FileName;
        public DateTime DateCreated;
        public DateTime DateModified;
        public int Version;
        public int FileSize;

        public FileHeader() { }

        /// <summary>
        /// The raw data from the communication is set automatically in the super constructor.
        /// </summary>
        public FileHeader(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm);
        }

        #region Static methods

        public static FenreVioProCommunication CreateReadRequest(int fileIndex)
        {
            return new FitProCommunication(fileIndex, true, 0, 44);
        }

        public void Parse(FenreVioProCommunication comm)
        {
            // Filename is a string of bytes terminated by a null - 19 bytes total
            var b = comm.GetByteAtIndex(0);
            var i = 0;
            while (i < 19 && b != 0x00)
            {
                FileName += ((char)b).ToString();
                b = comm.GetByteAtIndex(++i);
            }

            // Read date created
            var hour = comm.GetByteAtIndex(25);
            var min = comm.GetByteAtIndex(26);
            var sec = comm.GetByteAtIndex(27);
            var day = comm.GetByteAtIndex(28);
            var month = comm.GetByteAtIndex(29);
            var year = comm.GetIntAtIndex(30, 2);
            try
            {
                DateCreated = new DateTime(year, month, day, hour, min, sec, DateTimeKind.Local);
            }
            catch (ArgumentException)
            {
                // invalid date
            }

            // date modified
            hour = comm.GetByteAtIndex(32);
            min = comm.GetByteAtIndex(33);
            sec = comm.GetByteAtIndex(34);
            day = comm.GetByteAtIndex(35);
            month = comm.GetByteAtIndex(36);
            year = comm.GetIntAtIndex(37, 2);
            try
            {
                DateModified = new DateTime(year, month, day, hour, min, sec, DateTimeKind.Local);
            }
            catch (ArgumentException)
            {
                // invalid date
            }

            // Version
            Version = comm.GetByteAtIndex(39);
            // FileSize
            FileSize = comm.GetIntAtIndex(40, 4);

            // sometimes the file size read is totally wrong, so let's check it
            if (FileSize > 1000)
            {
                FileSize = 88;
            }
        }

        #endregion

        #region Strings / Markdown
        public string Markdown()
        {
            return "### Header\n\n" +
                "* Filename: " + FileName + "\n" +
                "* Date Created: " + DateCreated + "\n" +
                "* Date Modified: " + DateModified + "\n" +
                "* Version: " + Version + "\n" +
                "* File Size: " + FileSize;
        }
        #endregion
    }
}
