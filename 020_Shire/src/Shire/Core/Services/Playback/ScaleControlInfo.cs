/*
 * Pairs a control type with its current scale and a pending scale, and can snapshot and later
 * restore one of them.
 */
using static fenreVio.Api.DataObjects.Workout.Control;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback
{
	public class ScaleControlInfo
	{
		public ControlType ControlType { get; set; }

		public int Scale { get; set; }
		/// <summary>
		/// int.MinValue means nothing has been saved yet.
		/// </summary>
		private int saved = int.MinValue;

		public PendingScaleValue Pending { get; set; }

		public void Save()
		{
			// A waiting pending value is saved in place of the current Scale. Pending must be set
			// before this is called.
			if (Pending.HasPending)
				saved = Pending.Scale;
			else
				saved = Scale;
		}

		public void Restore()
		{
			// Before any Save this does nothing.
			if (saved != int.MinValue)
			{
				Scale = saved;
				// Assigning Pending.Scale sets HasPending, so the ClearPending call must come
				// after it.
				Pending.Scale = saved;
				Pending.ClearPending();
			}
		}

		public override string ToString()
		{
			return string.Format("{0}: Scale: {1}  Pending: [{2}]", ControlType, Scale, Pending);
		}
	}
}
