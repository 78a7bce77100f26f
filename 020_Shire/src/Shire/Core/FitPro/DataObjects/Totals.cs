/*
 * Base for daily totals records: it decodes a fixed run of counters from a response into public
 * fields and renders them as text or Markdown. Subclasses may override Parse to change the layout,
 * and the protected constructor calls it once the communication is stored.
 */
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public abstract class Totals : WearableDataObject, IMarkdown
	{
		public int CaloriesConsumed;

		public int CaloriesBurned;

		public int StepsTotal;

		public int StepsWalk;

		public int StepsRun;

		public int StepsCycle;

		public int StepsOther;

		public int DistanceMetersTotal;

		public int DistanceMetersWalk;

		public int DistanceMetersRun;

		public int HeartRateBpm;

		protected Totals()
		{
		}

		protected Totals(FenreVioProCommunication comm)
			: base(comm)
		{
			// Parse is virtual, so a subclass override runs here, before the subclass
			// constructor's own body.
			Parse(comm);
		}

		/// <summary>
		/// Reads ten signed fields of sz bytes each, back to back from offset, then a one-byte
		/// heart rate. With the defaults (offset 0, sz 3) the fields sit at 0, 3, …, 27 and the
		/// heart rate at byte 30, 31 bytes in all; with sz 2 the heart rate moves to byte 20.
		/// </summary>
		public virtual void Parse(FenreVioProCommunication comm, int offset = 0, int sz = 3)
		{
			int num = 0;
			CaloriesConsumed = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			CaloriesBurned = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			StepsTotal = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			StepsWalk = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			StepsRun = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			StepsCycle = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			StepsOther = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			DistanceMetersTotal = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			DistanceMetersWalk = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			DistanceMetersRun = comm.GetSignedIntAtIndex(num + offset, sz);
			num += sz;
			HeartRateBpm = comm.GetByteAtIndex(num + offset);
			num++;
		}

		public virtual string FormattedString()
		{
			return string.Format("caloriesConsumed:{0} caloriesBurned:{1} stepsTotal:{2} stepsWalk:{3} stepsRun:{4} stepsCycle:{5}", CaloriesConsumed, CaloriesBurned, StepsTotal, StepsWalk, StepsRun, StepsCycle) + string.Format(" stepsOther:{0} distanceMetersTotal:{1} distanceMetersWalk:{2} distanceMetersRun:{3} heartRateBpm:{4}", StepsOther, DistanceMetersTotal, DistanceMetersWalk, DistanceMetersRun, HeartRateBpm);
		}

		public virtual string Markdown()
		{
			// MarkdownNoTitle gives the same list without the heading, for placing under another
			// title.
			return "## Totals Results" + MarkdownNoTitle();
		}

		public virtual string MarkdownNoTitle()
		{
			return "\n\n* Calories Consumed: " + CaloriesConsumed + "\n* Calories Burned: " + CaloriesBurned + "\n* Steps Total: " + StepsTotal + "\n* Steps Walked: " + StepsWalk + "\n* Steps Ran: " + StepsRun + "\n* Steps Cycled: " + StepsCycle + "\n* Steps Other: " + StepsOther + "\n* Distance Meters Totals: " + DistanceMetersTotal + "\n* Distance Meters Walk: " + DistanceMetersWalk + "\n* Distance Meters Run: " + DistanceMetersRun + "\n* Heart Rate BPM: " + HeartRateBpm;
		}
	}
}
