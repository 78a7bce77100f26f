/*
 * Holds one heart-rate download: a start date and time, the spacing between samples, the first op
 * code, and a list of HeartRateGroup blocks that each carry their own readings. The constructor
 * only hands the communication object to the base class and decodes nothing, so the fields and
 * groups are filled in by whoever creates the object. Markdown prints the header values and then
 * each group through its ToString.
 */
using System.Collections.Generic;
using System.Text;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class HeartRate : WearableDataObject, IMarkdown
    {
        #region Enums

        /// <summary>
        /// Status codes that mark a heart-rate block; HeartRateGroup stores one per group.
        /// </summary>
        public enum OpCode
        {
            ZeroReading = 0,
            
            OffWrist = 1,
            
            TurnedOff = 2,
            
            PoorQuality = 3,
            
            DisplayViewStart = 4,
            
            DisplayViewEnd = 5,
            
            ChangeInterval = 6,
            
            NotUsed7 = 7,
            
            NotUsed8 = 8,
            
            NotUsed9 = 9,
            
            NotUsed10 = 10
        }

        #endregion
        
        #region Members

        public int Day;
        
        public int Month;
        
        public int Year;
        
        public int Hour;
        
        public int Minute;
        
        public int TimeBetweenEntries;
        
        public int InitialOpCode;
        
        /// <summary>
        /// The reference is readonly, so groups are added to this list rather than the list being
        /// replaced.
        /// </summary>
        public readonly List<HeartRateGroup> HeartRateGroups = new List<HeartRateGroup>();

        #endregion
        
        #region Constructor

        public HeartRate(FenreVioProCommunication comm) : base(comm) {}

        #endregion
        
        #region Methods

        public string Markdown()
        {
            var builder = new StringBuilder();

            // Minute is not zero-padded here, so 8:05 prints as 8:5.
            builder.Append($"## Heart Rate Results:\n\n###Date: {Month}/{Day}/{Year} {Hour}:{Minute}\n\n");
            builder.Append($"\n* initialOpCode: {InitialOpCode}");
            builder.Append($"\n* timeBetweenEntries: {TimeBetweenEntries}");
            
            foreach (var item in HeartRateGroups)
            {
                builder.Append($"\n* {item}");
            }
            
            return builder.ToString();
        }

        #endregion
    }
}
