/*
 * Maps device file slots to file types so the other data objects know which slot to read or write.
 * A read request sized from the FileHeader fetches the table. The constructor seeds slot 0 as
 * Index and slot 254 as Debug, then Parse adds each (slot, type) byte pair from the reply.
 * GetIndexesForFileType is the lookup that each CreateReadRequest and CreateWriteRequest in this
 * folder calls, taking element [0] of its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;
using Shire.Core.RenneRix.DataObjects;

namespace Shire.Core.FitPro.DataObjects
{
    public class Index : WearableDataObject, IMarkdown
    {
        #region Enums

        public enum FileType
        {
            Index,
            Version,
            SystemSettings,
            Time,
            User,
            Goal,
            CurrentTotals,
            OffsetTotals,
            Message,
            Popup,
            Workout,
            Day,
            Hour,
            Minute,
            Sleep,
            Debug,
            WatchCalibrate,
            /// <summary>
            /// Values 17 and 18 are skipped, and HeartRate is stored as 19.
            /// </summary>
            HeartRate = 19
        };

        #endregion
        #region Constants

        /// <summary>
        /// Slot 0 is reserved for the index table itself, and NoIndex is returned when a type has
        /// no slot.
        /// </summary>
        public const int IndexValue = 0;
        public const int NoIndex = -1;

        #endregion
        
        #region Members

        private readonly Dictionary<int, FileType> FileIndexes = new Dictionary<int, FileType>();

        #endregion
        #region Constructor

        public Index()
        {

        }

        public Index(FenreVioProCommunication comm, FileHeader header) : base(comm)
        {
            AddIndex(0, FileType.Index);
            AddIndex(254, FileType.Debug);
            Parse(comm, header);
        }

        #endregion

        #region Static Methods

        public static FenreVioProCommunication CreateReadRequest(FileHeader header)
        {
            // Asks for the file size minus 44 bytes, the same span that Parse walks.
            return new FitProCommunication(IndexValue, true, 44, header.FileSize - 44);
        }

        #endregion

        #region Methods

        public void AddIndex(int index, FileType type)
        {
            // Uses indexer assignment, so a repeated slot number keeps the last type seen.
            FileIndexes[index] = type;
        }

        public void Parse(FenreVioProCommunication comm, FileHeader header)
        {
            // The first pair containing a zero is still recorded; the second such pair ends the
            // table.
            var foundZeros = false;
            for (var i = 0; i < header.FileSize - 44; i += 2)
            {
                try
                {
                    var index = comm.GetByteAtIndex(i);
                    var type = comm.GetByteAtIndex(i + 1);

                    if (index == 0 || type == 0)
                    {
                        if (foundZeros)
                            break;
                        foundZeros = true;
                    }

                    // A type byte with no matching enum name is kept as its raw number.
                    AddIndex(index, (FileType) type);
                }
                catch (ArgumentOutOfRangeException)
                {
                    break;
                }
            }
        }

        public virtual int[] GetIndexesForFileType(FileType type)
        {
            // The index table is always reported at slot 0, regardless of what Parse recorded.
            if (type == FileType.Index)
                return new int[] { IndexValue };

            var indexes = new List<int>();

            foreach (var key in FileIndexes.Keys)
            {
                if (FileIndexes[key] == type)
                {
                    // Slot 0 may only hold the Index type, so any other type mapped there throws.
                    if (key == IndexValue)
                        throw new Exception("Something really bad happened to the WearableIndex");
                
                    indexes.Add(key);
                }
            }

            // Callers take [0] without checking, so an unmapped type yields a single -1 rather
            // than an empty array.
            if (indexes.Count == 0)
                indexes.Add(NoIndex);
        
            return indexes.ToArray();
        }

        public string FormattedString()
        {
            var retVal = string.Empty;
        
            var count = 0;
            // Iterates every enum value, so types without a slot appear as "at -1".
            foreach (FileType fileType in Enum.GetValues(typeof(FileType)))
            {
                var indicies = GetIndexesForFileType(fileType);

                foreach (var index in indicies)
                {
                    if (count != 0)
                        retVal += ", ";

                    retVal += $"{fileType} at {index}";
                    count++;
                }
            }

            return retVal;
        }

        public string Markdown()
        {
            var retVal = $"### Index Results:\n";

            // Exceptions from GetIndexesForFileType or Comm.Markdown are swallowed, and the method
            // returns whatever text was built so far.
            try
            {
                var count = 0;
                foreach (FileType fileType in Enum.GetValues(typeof(FileType)))
                {
                    foreach (var index in GetIndexesForFileType(fileType))
                    {
                        if (count != 0)
                            retVal += ", ";

                        retVal += $"\n* {fileType} at {index}";
                        count++;
                    }
                }

                retVal += Comm.Markdown();
            }
            catch
            {}

            return retVal;
        }

        #endregion
    }
}
