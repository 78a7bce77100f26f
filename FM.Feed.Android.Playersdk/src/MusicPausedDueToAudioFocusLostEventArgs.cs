/*
 * Event arguments holding a single bool, set once in the constructor and read through P0.
 */
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	public class MusicPausedDueToAudioFocusLostEventArgs : global::System.EventArgs {

		public MusicPausedDueToAudioFocusLostEventArgs (bool p0)
		{
			this.p0 = p0;
		}

		bool p0;
		public bool P0 {
			get { return p0; }
		}
	}
}
