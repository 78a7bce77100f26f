/*
 * Holds the list of scheduled messages and converts it to and from one byte stream. Each record is
 * a day mask byte, an hour byte and a minute byte, then the text bytes, a 0 terminator and one
 * more separator byte. Parse walks records until a record's text starts with 0. CreateWriteRequest
 * writes the records back in list order, using Length to size the buffer, and Markdown renders
 * each Message.
 */
using System.Collections.Generic;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class Messages : WearableDataObject, IMarkdown, IWearableDataObjectWriter
    {
        #region Members

        public readonly List<Message> Msgs = new List<Message>();
    
        #endregion
        
        #region Properties

        /// <summary>
        /// Five bytes of framing per message plus its text. Two messages with texts "Hi" and "Run"
        /// need 7 + 8 = 15 bytes.
        /// </summary>
        public int Length
        {
            get
            {
                var retVal = 0;
                foreach (Message msg in Msgs)
                {
                    retVal += 3; // 1 Day, 1 Hour, 1 Minute
                    // Each message's Text must be non-null, or reading Length throws
                    // NullReferenceException.
                    retVal += msg.Text.Length;
                    retVal += 2; // 0x00, 0x10
                }
                return retVal;
            }
        }

        #endregion
        #region Constructor

        public Messages()
        {
            
        }

        public Messages(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm);
        }
    
        #endregion
    
        #region Static Methods
		
        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Message)[0], true, 44, 44);
        }
    
        #endregion
    
        #region Methods

        public void Parse(FenreVioProCommunication comm)
        {
            var idx = 0;
		
            while (true)
            {
                // The pre-increments move idx to record offsets 1 and 2 for hour and minute.
                var msg = new Message
                {
                    DayMask = comm.GetByteAtIndex(idx),
                    Hour = comm.GetIntAtIndex(++idx, 1),
                    Minute = comm.GetIntAtIndex(++idx, 1),

                };
                var b = comm.GetByteAtIndex(++idx);
                // An empty text ends the list, and the record at this position is not added.
                if (b == 0)
                    return;
                while (b != 0)
                {
                    // Each byte becomes one char, so text is read as single-byte characters.
                    msg.Text += ((char)b).ToString();
                    b = comm.GetByteAtIndex(++idx);
                }
                AddMessage(msg);
                // idx sits on the 0 terminator; adding 2 skips it and the separator byte to reach
                // the next record's day mask.
                idx += 2;
            }
        }
    
        public void AddMessage(Message msg)
        {
            Msgs.Add(msg);
        }

        public FenreVioProCommunication CreateWriteRequest(Index index)
        {
            var data = new byte[Length];

            var i = 0;
            foreach (var msg in Msgs)
            {
                data[i++] = msg.DayMask;
                data[i++] = (byte) msg.Hour;
                data[i++] = (byte) msg.Minute;
                var str = msg.Text;
                for (var j = 0; j < str.Length; j++)
                {
                    var c = str[j];
                    // Each character is written as its low byte, mirroring the one-byte-per-char
                    // read in Parse.
                    data[i++] = (byte) c;
                }
                data[i++] = 0;
                // Writes 10 as the separator byte that Parse skips.
                data[i++] = 10;
            }

            // Writes the whole list to the first Message slot in one request.
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Message)[0], false, 44, data.Length, data);
        }

        public string Markdown()
        {
            var retVal = $"### Messages Result ({Msgs.Count} Messages)";
            
            for (var i = 0; i < Msgs.Count; i++)
            {
                retVal += $"\n\n##### Message #{i}{Msgs[i].Markdown()}";
            }

            return retVal;
        }
        
        #endregion
    }
}
