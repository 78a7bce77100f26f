/*
 * Holds a scale value plus a flag that records that a value was assigned and is still waiting.
 */
namespace Shire.Core.Services.Playback
{
	public class PendingScaleValue
	{
		private int _scale;
		public int Scale
		{
			get { return _scale; }
			set
			{
				_scale = value;
				// The flag is set on every assignment, even one that repeats the current value.
				HasPending = true;
			}
		}

		public bool HasPending { get; private set; }

		public void ClearPending()
		{
			// The stored scale is kept, and only the flag is reset.
			HasPending = false;
		}

		public override string ToString()
		{
			return string.Format("Pending:{0} HasPending:{1}", _scale, HasPending);
		}
	}
}
