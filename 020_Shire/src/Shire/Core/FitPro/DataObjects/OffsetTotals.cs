/*
 * Reads and writes the offset totals record, whose fields come from the Totals base class. The
 * constructor parses from offset 0. CreateWriteRequest packs ten 3-byte counters and one
 * heart-rate byte into a 31-byte block addressed to the first OffsetTotals slot of the Index.
 */
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class OffsetTotals : Totals, IWearableDataObjectWriter
    {
        #region Constructor

        public OffsetTotals()
        {}

        public OffsetTotals(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm, 0);
        }

        #endregion

        #region Methods

        public FenreVioProCommunication CreateWriteRequest(Index index)
        {
            byte[] data = new byte[31]; // remaining bytes will be 0, except heartrate
            // Ten 3-byte fields at 3-byte steps fill offsets 0 through 29, leaving byte 30 for
            // heart rate.
            ByteUtils.SetInt(CaloriesConsumed, 0, 3, data);
            ByteUtils.SetInt(CaloriesBurned, 3, 3, data);
            ByteUtils.SetInt(StepsTotal, 6, 3, data);
            ByteUtils.SetInt(StepsWalk, 9, 3, data);
            ByteUtils.SetInt(StepsRun, 12, 3, data);
            ByteUtils.SetInt(StepsCycle, 15, 3, data);
            ByteUtils.SetInt(StepsOther, 18, 3, data);
            ByteUtils.SetInt(DistanceMetersTotal, 21, 3, data);
            ByteUtils.SetInt(DistanceMetersWalk, 24, 3, data);
            ByteUtils.SetInt(DistanceMetersRun, 27, 3, data);
            // The cast keeps only the low 8 bits, so a heart rate of 300 would be sent as 44.
            data[30] = (byte) HeartRateBpm;

            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.OffsetTotals)[0], false, 44, data.Length, data);
        }

        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.OffsetTotals)[0], true, 44, 44);
        }

        #endregion
    }
}
