/*
 * Holds watch motor calibration state for fifteen motors and packs completion and the enable
 * switch into one flags word, rendering the state as text or Markdown. Neither constructor parses
 * the communication, so numberOfMotors, the increments and the flags stay at their defaults until
 * set.
 */
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public class WearableWatchCalibrate : WearableDataObject, IMarkdown
	{
		public readonly int[] motorIncrements;

		public readonly bool[] completedMotors;

		public int numberOfMotors;

		public bool enableCalibration;

		/// <summary>
		/// Bit i is set when motor i is complete (bits 0–14), and bit 15 (0x8000 = 32768) holds
		/// enableCalibration. Example: motors 0 and 2 complete with calibration enabled gives 1 + 4
		/// + 32768 = 32773; the setter unpacks the same bits.
		/// </summary>
		public int CalibrationFlags
		{
			get
			{
				int num = 0;
				for (int i = 0; i < completedMotors.Length; i++)
				{
					num |= (completedMotors[i] ? (1 << i) : 0);
				}
				return num | (enableCalibration ? 32768 : 0);
			}
			set
			{
				for (int i = 0; i < completedMotors.Length; i++)
				{
					completedMotors[i] = ((value & (1 << i)) > 0);
				}
				enableCalibration = ((value & 0x8000) > 0);
			}
		}

		public WearableWatchCalibrate()
		{
			completedMotors = new bool[15];
			motorIncrements = new int[15];
		}

		public WearableWatchCalibrate(FenreVioProCommunication comm)
			: base(comm)
		{
			completedMotors = new bool[15];
			motorIncrements = new int[15];
		}

		public string FormattedString()
		{
			string text = "numberOfMotors: " + numberOfMotors;
			for (int i = 0; i < completedMotors.Length; i++)
			{
				text = text + " Motor " + i + " Completed: " + completedMotors[i];
			}
			text = text + " enableCalibration: " + enableCalibration;
			for (int j = 0; j < motorIncrements.Length; j++)
			{
				text = text + " inc/decrement Motor " + j + ": " + motorIncrements[j];
			}
			return text;
		}

		public string Markdown()
		{
			string text = "## Watch Calibrate Results;\n\n";
			text = text + "\n* numberOfMotors: " + numberOfMotors;
			for (int i = 0; i < completedMotors.Length; i++)
			{
				text = text + "\n* Motor " + i + " Completed: " + completedMotors[i];
			}
			text = text + "\n* enableCalibration: " + enableCalibration;
			for (int j = 0; j < motorIncrements.Length; j++)
			{
				text = text + "\n* inc/decrement Motor " + j + ": " + motorIncrements[j];
			}
			return text;
		}
	}
}
