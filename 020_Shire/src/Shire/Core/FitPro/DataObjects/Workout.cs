/*
 * Decodes one recorded workout: start and end time, totals, speeds, and per-minute speed and
 * heart-rate series. CreateReadRequest asks for 662 bytes from offset 0 of the chosen Workout
 * file, which the communication splits into 64-byte packets. The constructor parses the merged
 * response at once. Parse runs IsValidateResponse first and throws when the year or any time field
 * is out of range, so such a file fails construction rather than yielding a partly filled object.
 */
using System;
using System.Collections.Generic;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public class Workout : WearableDataObject, IMarkdown
	{
		private const int WorkoutHeaderSize = 18;

		private const int WorkoutAveKphSize = 300;

		private const int WorkoutBpmKphSize = 300;

		public int StartYear;

		public int StartMonth;

		public int StartDay;

		public int StartHour;

		public int StartMinute;

		public int StartSecond;

		public int EndYear;

		public int EndMonth;

		public int EndDay;

		public int EndHour;

		public int EndMinute;

		public int EndSecond;

		public int TotalSteps;

		public int TotalDistance;

		public int TotalCaloriesBurned;

		public double AverageSpeedKph;

		public double MaxSpeedKph;

		public List<double> KphByMinute = new List<double>();

		public List<int> BpmByMinute = new List<int>();

		public Workout(FenreVioProCommunication comm)
			: base(comm)
		{
			Parse(comm);
		}

		public static FenreVioProCommunication CreateReadRequest(Index index, int workoutIndex)
		{
			// workoutIndex selects among the Workout file indexes that Index reports, in its
			// order.
			return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Workout)[workoutIndex], isRead: true, 0, 662);
		}

		public void Parse(FenreVioProCommunication comm)
		{
			if (!IsValidateResponse(comm))
			{
				throw new Exception("workout data is not valid");
			}
			// Layout: year as two big-endian bytes at 30, start month to second at 44–48, end
			// month to second at 49–53, steps and distance as three bytes at 54 and 57, calories
			// as two bytes at 60.
			StartYear = comm.GetIntAtIndex(30, 2);
			StartMonth = comm.GetByteAtIndex(44);
			StartDay = comm.GetByteAtIndex(45);
			StartHour = comm.GetByteAtIndex(46);
			StartMinute = comm.GetByteAtIndex(47);
			StartSecond = comm.GetByteAtIndex(48);
			EndYear = comm.GetIntAtIndex(30, 2);
			EndMonth = comm.GetByteAtIndex(49);
			EndDay = comm.GetByteAtIndex(50);
			EndHour = comm.GetByteAtIndex(51);
			EndMinute = comm.GetByteAtIndex(52);
			EndSecond = comm.GetByteAtIndex(53);
			TotalSteps = comm.GetIntAtIndex(54, 3);
			TotalDistance = comm.GetIntAtIndex(57, 3);
			TotalCaloriesBurned = comm.GetIntAtIndex(60, 2);
			// Speeds are stored in quarter-kph steps: a byte of 42 gives 10.5 kph.
			AverageSpeedKph = (double)comm.GetByteAtIndex(62) / 4.0;
			MaxSpeedKph = (double)comm.GetByteAtIndex(63) / 4.0;
			// Each series has a two-byte count followed by one byte per minute: the speed count is
			// at 64 with data from 66, the heart-rate count at 364 with data from 366. At most 298
			// entries are read per series, whatever the count says.
			int intAtIndex = comm.GetIntAtIndex(64, 2);
			for (int i = 0; i < intAtIndex && i < 298; i++)
			{
				double item = (double)comm.GetByteAtIndex(66 + i) / 4.0;
				// Values are appended, so parsing twice on one instance doubles the series.
				KphByMinute.Add(item);
			}
			int intAtIndex2 = comm.GetIntAtIndex(364, 2);
			for (int j = 0; j < intAtIndex2 && j < 298; j++)
			{
				int item2 = comm.GetByteAtIndex(366 + j);
				BpmByMinute.Add(item2);
			}
		}

		/// <summary>
		/// Accepts the file only if the year is 2015–2050 and both start and end times pass the
		/// range checks below; the first failing check returns false.
		/// </summary>
		public bool IsValidateResponse(FenreVioProCommunication comm)
		{
			int intAtIndex = comm.GetIntAtIndex(30, 2);
			if (intAtIndex < 2015 || intAtIndex > 2050)
			{
				return false;
			}
			int byteAtIndex = comm.GetByteAtIndex(44);
			int byteAtIndex2 = comm.GetByteAtIndex(45);
			int byteAtIndex3 = comm.GetByteAtIndex(46);
			int byteAtIndex4 = comm.GetByteAtIndex(47);
			int byteAtIndex5 = comm.GetByteAtIndex(48);
			int byteAtIndex6 = comm.GetByteAtIndex(49);
			int byteAtIndex7 = comm.GetByteAtIndex(50);
			int byteAtIndex8 = comm.GetByteAtIndex(51);
			int byteAtIndex9 = comm.GetByteAtIndex(52);
			int byteAtIndex10 = comm.GetByteAtIndex(53);
			if (BadMonth(byteAtIndex, byteAtIndex6))
			{
				return false;
			}
			if (BadDay(byteAtIndex2, byteAtIndex7))
			{
				return false;
			}
			if (BadHour(byteAtIndex3, byteAtIndex8))
			{
				return false;
			}
			if (BadMinute(byteAtIndex4, byteAtIndex9))
			{
				return false;
			}
			if (BadSecond(byteAtIndex5, byteAtIndex10))
			{
				return false;
			}
			return true;
		}

		private bool BadMonth(int startMonth, int endMonth)
		{
			if (startMonth <= 0 || startMonth >= 13 || endMonth <= 0 || endMonth >= 13)
			{
				return true;
			}
			return false;
		}

		private bool BadDay(int startDay, int endDay)
		{
			if (startDay <= 0 || startDay > 31 || endDay <= 0 || endDay > 31)
			{
				return true;
			}
			return false;
		}

		private bool BadHour(int startHour, int endHour)
		{
			if (startHour < 0 || startHour > 24 || endHour < 0 || endHour > 24)
			{
				return true;
			}
			return false;
		}

		private bool BadMinute(int startMinute, int endMinute)
		{
			if (startMinute < 0 || startMinute > 60 || endMinute < 0 || endMinute > 60)
			{
				return true;
			}
			return false;
		}

		private bool BadSecond(int startSecond, int endSecond)
		{
			if (startSecond < 0 || startSecond > 60 || endSecond < 0 || endSecond > 60)
			{
				return true;
			}
			return false;
		}

		public string Markdown()
		{
			string text = "### Workout Results: ";
			// D2 sets a minimum width only, so a four-digit year such as 2024 still prints in
			// full.
			text += $"\n* start: {StartMonth:D2}/{StartDay:D2}/{StartYear:D2} {StartHour:D2}:{StartMinute:D2}:{StartSecond:D2}";
			text += $"\n* end: {EndMonth:D2}/{EndDay:D2}/{EndYear:D2} {EndHour:D2}:{EndMinute:D2}:{EndSecond:D2}";
			text = text + "\n* steps: " + TotalSteps;
			text = text + "\n* distance: " + TotalDistance;
			text = text + "\n* cals burned: " + TotalCaloriesBurned;
			text = text + "\n* average kph: " + AverageSpeedKph;
			text = text + "\n* max kph: " + MaxSpeedKph;
			text += "\n\n* minute breakdown below:";
			if (KphByMinute != null && BpmByMinute != null)
			{
				int num = 0;
				// Walks both series by minute until the longer one ends; where one series is
				// shorter, its part of the line is left out.
				while (num < KphByMinute.Count || num < BpmByMinute.Count)
				{
					text += "\n* ";
					if (num < KphByMinute.Count)
					{
						text = text + KphByMinute[num] + " kph";
					}
					if (num < BpmByMinute.Count)
					{
						text = text + " " + BpmByMinute[num] + " bpm";
					}
					num++;
				}
			}
			return text;
		}
	}
}
