/*
 * Event arguments holding a single float, set once in the constructor and read through P0.
 */
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	public class VolumeChangedDueToTransientLossOrGainEventArgs : global::System.EventArgs {

		public VolumeChangedDueToTransientLossOrGainEventArgs (float p0)
		{
			this.p0 = p0;
		}

		float p0;
		public float P0 {
			get { return p0; }
		}
	}
}
