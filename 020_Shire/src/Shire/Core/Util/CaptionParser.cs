/*
 * Parses one caption line of nine comma-separated numbers into a LiveWorkoutControlValues. Fields
 * are read purely by position, so the index constants define the line format. Blank input, an
 * embedded newline, a wrong field count, a non-numeric field or a workout state outside 0–2 each
 * raise ArgumentException before any result is returned.
 */
using System;
using System.Globalization;
using static fenreVio.Api.DataObjects.Workout;

namespace Shire.Core.Util
{
    public class CaptionParser : ICaptionParser
    {
        /// <summary>
        /// The split must yield exactly this many fields; a trailing comma or a missing field both
        /// fail the count check.
        /// </summary>
        private const int NumOfControls = 9;

        // Indexes indicate the order of the numbers, order matters!
        private const int CurrentTimeSecondsIndex = 0;

        private const int SpeedMphIndex = 1;
        private const int InclinePercentIndex = 2;
        private const int ResistanceIndex = 3;
        private const int TargetRpmIndex = 4;
        private const int TargetWattsIndex = 5;
        private const int TargetHrZoneIndex = 6;
        private const int TargetHrIndex = 7;
        private const int WorkoutStateIndex = 8;

        public LiveWorkoutControlValues GetWorkoutControlValues(string controlString)
        {
            if (string.IsNullOrWhiteSpace(controlString))
            {
                throw new ArgumentException("Malformed control string: null or empty, controlString=" + controlString);
            }

            // The control string should not contain newlines!!!
            var trimedControlString = controlString.Trim();
            // Only the trimmed copy is checked, so a newline at either end passes while one
            // between fields is rejected. The split below still uses the untrimmed string.
            if (trimedControlString.Contains("\n"))
            {
                throw new ArgumentException("Malformed control string: contains newlines, controlString=" + controlString);
            }

            var caption = new LiveWorkoutControlValues();

            // Example: "12,6.0,2,0,0,0,0,0,1" gives CurrentSeconds 12, SpeedMph 6, Incline 2, zero
            // resistance and targets, and WorkoutState 1.
            var subStrings = controlString.Split(',');
            if (subStrings.Length != NumOfControls)
            {
                throw new ArgumentException($"Malformed control string: not enough or too many fields, expected: {NumOfControls} but got {subStrings.Length}, controlString={controlString}");
            }

            var ctrlValues = ConvertToNumericVals(subStrings);
            caption.CurrentSeconds = ctrlValues[CurrentTimeSecondsIndex];
            caption.SpeedMph = ctrlValues[SpeedMphIndex];
            caption.Incline = ctrlValues[InclinePercentIndex];
            caption.Resistance = ctrlValues[ResistanceIndex];
            caption.TargetRPM = ctrlValues[TargetRpmIndex];
            caption.TargetWatts = ctrlValues[TargetWattsIndex];
            caption.TargetHRZone = ctrlValues[TargetHrZoneIndex];
            caption.TargetHR = ctrlValues[TargetHrIndex];

            // The float-to-int cast truncates toward zero, so 1.9 becomes 1 and -0.5 becomes 0,
            // and both pass the range check.
            var wsVal = (int)ctrlValues[WorkoutStateIndex];
            if (wsVal < 0 || wsVal > 2)
            {
                throw new ArgumentException($"Caption LiveWorkoutState field contained an out-of-bounds value: {wsVal}");
            }

            caption.WorkoutState = (LiveWorkoutState)wsVal;

            return caption;
        }

        // Returns an array of numeric values, if it fails to convert
        // one of the substrings to a number, throws an ArgumentException
        private static float[] ConvertToNumericVals(string[] controlStrs)
        {
            var ret = new float[NumOfControls];

            for (var i = 0; i < ret.Length; i++)
            {
                // InvariantCulture fixes '.' as the decimal separator whatever the device locale.
                // NumberStyles.Float also accepts surrounding whitespace, a sign and an exponent,
                // but not thousands separators.
                var converted = float.TryParse(controlStrs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var val);
                if (converted == false)
                {
                    throw new ArgumentException($"\"{controlStrs[i]}\" is not a valid numeric value.");
                }

                ret[i] = val;
            }

            return ret;
        }
    }
}
