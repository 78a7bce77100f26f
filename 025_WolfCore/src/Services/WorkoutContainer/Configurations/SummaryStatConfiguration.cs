/*
 * Chooses which summary statistics to show, and in what order, from the data an activity's stat
 * group contains.
 */
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.ActivityLog;
using Wolf.Core.ControlModels;

namespace Wolf.Core.Services.WorkoutContainer.Configurations
{
    public static class SummaryStatConfiguration
    {
        /// <summary>
        /// The three flags swap entries in and out of a fixed order. For example, (false, false,
        /// true) gives Calories, Time, DistanceInMeters, HeartRate, VerticalGain, Watts,
        /// StrokesPerMin and FiveHundred.
        /// </summary>
        static List<StatInfoLabelType> BuildList(bool canSetIncline, bool hasCadence, bool isRower)
        {
            var newList = new List<StatInfoLabelType>();

            newList.Add(StatInfoLabelType.Calories);
			newList.Add(StatInfoLabelType.Time);
            if(isRower)
                newList.Add(StatInfoLabelType.DistanceInMeters);
            else
			    newList.Add(StatInfoLabelType.Distance);

			newList.Add(StatInfoLabelType.HeartRate);
			if (canSetIncline)
			{
				newList.Add(StatInfoLabelType.Incline);
			}
			else
			{
				newList.Add(StatInfoLabelType.VerticalGain);
			}

            if(!isRower)
                newList.Add(StatInfoLabelType.Speed);
            
            if (hasCadence)
			{
				newList.Add(StatInfoLabelType.Cadence);
				newList.Add(StatInfoLabelType.Watts);
			}
            else if(isRower)
                newList.Add(StatInfoLabelType.Watts);
			else
			{
				newList.Add(StatInfoLabelType.Pace);
			}
			if (canSetIncline)
			{
				newList.Add(StatInfoLabelType.Elevation);
			}

            if (isRower)
            {
                newList.Add(StatInfoLabelType.StrokesPerMin);
                newList.Add(StatInfoLabelType.FiveHundred);
            }
			return newList;
		}


		public static List<StatInfoLabelType> GetConfigFor(StatGroup stats)
		{
		    // The checks run in priority order: reps mean a rower, missing rpm means no cadence,
		    // and missing incline means no incline. A null stats object falls through to
		    // BuildList(true, false, false).
		    if ((stats?.Reps?.Count ?? 0) > 0)
                return BuildList(false, false, true);

		    if ((stats?.Rpm?.Count ?? 0) == 0)
				return BuildList(true, false, false);

			if ((stats?.Incline?.Count ?? 0) == 0)
				return BuildList(false, true, false);

			return BuildList(true, true, false);
		}
	}
}
