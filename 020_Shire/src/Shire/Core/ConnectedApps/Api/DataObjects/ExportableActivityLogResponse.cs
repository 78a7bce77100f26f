/*
 * Holds one exportable activity log as flat fields and maps it to the library's ActivityLog.
 * Totals and averages go into the nested StatSummary.
 */
using System;
using fenreVio.Api.DataObjects;

namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	public class ExportableActivityLogResponse
	{
		public string ActivityLogId { get; set; }

		public string UserId { get; set; }

		public string TypeName { get; set; }

		public DateTime StartTime { get; set; }

		public DateTime EndTime { get; set; }
		public long Duration { get; set; }
		public double Calories { get; set; }
		public double ElevationGain { get; set; }
		public double Meters { get; set; }
		public int Steps { get; set; }
		public int Reps { get; set; }
		public double FiveHundredSplitAverage { get; set; }
		public double RpmAverage { get; set; }
		public double SpmAverage { get; set; }
		public double WattsAverage { get; set; }
		public double ResistanceAverage { get; set; }

		/// <summary>
		/// Copies each field one to one with no unit conversion; ActivityLogId becomes Id and
		/// TypeName becomes Type.
		/// </summary>
		public ActivityLog ToActivityLog()
		{
			return new ActivityLog
			{
				Id = ActivityLogId,
				UserId = UserId,
				Type = TypeName,
				Start = StartTime,
				End = EndTime,
				Duration = Duration,
				Summary = new ActivityLog.StatSummary
				{
					TotalCalories = Calories,
					TotalMeters = Meters,
					TotalSteps = Steps,
					TotalElevationGain = ElevationGain,
					TotalReps = Reps,
					AverageFiveHundredSplit = FiveHundredSplitAverage,
					AverageRPM = RpmAverage,
					AverageSPM = SpmAverage,
					AverageWatts = WattsAverage,
					AverageResistance = ResistanceAverage
				}
			};
		}
	}
}
