/*
 * Holds the daily goal settings record as a fixed 28-byte layout and moves it between the device
 * communication object and typed fields. CreateReadRequest builds a read against the first Goal
 * slot of an Index, and the reply goes to the constructor, which decodes it through Parse.
 * CreateWriteRequest packs the same fields back at the same offsets, so Parse and
 * CreateWriteRequest must change together. FormattedString and Markdown only render the current
 * field values.
 */
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class Goal : WearableDataObject, IMarkdown, IWearableDataObjectWriter
    {
        #region Members

        public int GoalSteps;
        public int GoalStepsWalk;
        public int GoalStepsRun;
        public int GoalStepsCycle;
        public int GoalDistanceMeters;
        public int GoalCaloriesConsumed;
        public int GoalCaloriesBurned;
        public int MoveTimeMinutes;
        public int MoveAlertStartHour;
        public int MoveAlertStartMinute;
        public int MoveAlertEndHour;
        public int MoveAlertEndMinute;

        /// <summary>
        /// Move time counts as enabled only for positive minutes, so zero or a negative value means
        /// off.
        /// </summary>
        public bool IsMoveTimeEnabled { get { return MoveTimeMinutes > 0; } }

        #endregion

        #region Constructor

        public Goal()
        {

        }

        /// <summary>
        /// Decodes immediately, so the communication object must already hold the reply data.
        /// </summary>
        public Goal(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Uses the first slot the Index reports for Goal. When no slot is known,
        /// GetIndexesForFileType returns a single NoIndex (-1), so taking [0] never fails on an
        /// empty array.
        /// </summary>
        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Goal)[0], true, 44, 44);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Offsets: four 4-byte step goals at 0-15, a 3-byte distance at 16, two 2-byte calorie
        /// goals at 19 and 21, then five single bytes at 23-27 for move time and the alert window.
        /// </summary>
        public void Parse(FenreVioProCommunication comm)
        {
            GoalSteps = comm.GetIntAtIndex(0, 4);
            GoalStepsWalk = comm.GetIntAtIndex(4, 4);
            GoalStepsRun = comm.GetIntAtIndex(8, 4);
            GoalStepsCycle = comm.GetIntAtIndex(12, 4);
            GoalDistanceMeters = comm.GetIntAtIndex(16, 3);
            GoalCaloriesConsumed = comm.GetIntAtIndex(19, 2);
            GoalCaloriesBurned = comm.GetIntAtIndex(21, 2);
            MoveTimeMinutes = comm.GetByteAtIndex(23);
            MoveAlertStartHour = comm.GetByteAtIndex(24);
            MoveAlertStartMinute = comm.GetByteAtIndex(25);
            MoveAlertEndHour = comm.GetByteAtIndex(26);
            MoveAlertEndMinute = comm.GetByteAtIndex(27);
        }

        public FenreVioProCommunication CreateWriteRequest(Index index)
        {
            // 28 bytes covers offsets 0 through 27, matching the layout Parse reads.
            byte[] data = new byte[28];
            ByteUtils.SetInt(GoalSteps, 0, 4, data);
            ByteUtils.SetInt(GoalStepsWalk, 4, 4, data);
            ByteUtils.SetInt(GoalStepsRun, 8, 4, data);
            ByteUtils.SetInt(GoalStepsCycle, 12, 4, data);
            ByteUtils.SetInt(GoalDistanceMeters, 16, 3, data);
            ByteUtils.SetInt(GoalCaloriesConsumed, 19, 2, data);
            ByteUtils.SetInt(GoalCaloriesBurned, 21, 2, data);
            // A disabled move time is sent as 0, so a value of -5 is written as 0 rather than
            // being cast to byte 251.
            data[23] = (byte) (IsMoveTimeEnabled ? MoveTimeMinutes : 0);
            data[24] = (byte) MoveAlertStartHour;
            data[25] = (byte) MoveAlertStartMinute;
            data[26] = (byte) MoveAlertEndHour;
            data[27] = (byte) MoveAlertEndMinute;

            // The write targets the same first Goal slot that the read request uses.
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Goal)[0], false, 44, data.Length, data);
        }

        public string FormattedString()
        {
            return string.Format("goalSteps:{0} goalStepsWalk:{1} goalStepsRun:{2} goalStepsCycle:{3} goalDistanceMeters:{4} goalCaloriesConsumed:{5} goalCaloriesBurned:{6} moveTimeMinutes:{7} moveAlertStartHour:{8} moveAlertStartMinute:{9} moveAlertEndHour:{10} moveAlertEndMinute:{11}",
                GoalSteps,
                GoalStepsWalk,
                GoalStepsRun,
                GoalStepsCycle,
                GoalDistanceMeters,
                GoalCaloriesConsumed,
                GoalCaloriesBurned,
                MoveTimeMinutes,
                MoveAlertStartHour,
                MoveAlertStartMinute,
                MoveAlertEndHour,
                MoveAlertEndMinute);
        }

        public string Markdown()
        {
            // Alert minutes are zero-padded, so hour 9 minute 5 shows as 9:05; hours are not
            // padded.
            return $"###Goal Results:\n* Total Steps: {GoalSteps}\n* Walk Steps: {GoalStepsWalk}\n* Run Steps: {GoalStepsRun}\n* Cycle Steps: {GoalStepsCycle}\n* Distance(m): {GoalDistanceMeters}\n* Cals Consumed: {GoalCaloriesConsumed}\n* Cals Burned: {GoalCaloriesBurned}\n* Move Time Enabled: {IsMoveTimeEnabled}\n* Move Time Minutes: {MoveTimeMinutes}\n* Move Alert Start: {MoveAlertStartHour}:{MoveAlertStartMinute:D2}\n* Move Alert End: {MoveAlertEndHour}:{MoveAlertEndMinute:D2}";
        }

        #endregion
    }
}
