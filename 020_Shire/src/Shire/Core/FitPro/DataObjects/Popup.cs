/*
 * Builds a popup write request for the device: a zero byte, a type byte, the message text as
 * single bytes and a closing zero. The constants name codes for the Type field. The comm
 * constructor only passes the reply to the base class, and Markdown shows just the message.
 */
using System;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;
namespace Shire.Core.FitPro.DataObjects
{
    public class Popup : WearableDataObject, IMarkdown, IWearableDataObjectWriter
    {
        #region Constants

        public const int PopupPhoneCallIncoming = 0x01;
        
        public const int PopupTextMessage = 102;
        
        public const int PopupFenrevioStandard = 0x64; // 100
        
        public const int PopupFenrevioRepeat = 0x65; // 101

        public const int MessageMaxLength = 61;

        #endregion
        #region Members

        public string Message;
        
        public int Type;
        
        #endregion
        
        #region Constructor
        
        public Popup()
        {}

        public Popup(FenreVioProCommunication comm) : base(comm)
        {}

        #endregion

        #region Methods

        public FenreVioProCommunication CreateWriteRequest(Index index)
        {
            // Three bytes beyond the text hold the leading 0, the type and the trailing 0, so "Hi"
            // produces 5 bytes. Message must be non-null here.
            var data = new byte[Message.Length + 3];
            // 1st byte must start with 0x00
            data[0] = 0;
            // type goes next in LSB
            data[1] = (byte) Type;
            // now put the message in a byte array
            for (var i = 0; i < Message.Length; i++)
            {
                // Each char keeps only its low byte after the cast.
                data[2 + i] = (byte) Message.ToCharArray()[i];
            }
            // append 0x00
            data[2 + Message.Length] = 0;

            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Popup)[0], false, 44, data.Length, data);
        }

        public string Markdown()
        {
            return "## Popup Results\n\n* Message: " + Message;
        }

        #endregion
    }
}
