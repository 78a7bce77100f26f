/*
 * Holds artist, album and track text as settable properties, each null until assigned.
 */
namespace Shire.Core.Music
{
	public class LockScreenMediaInfo
	{
		public LockScreenMediaInfo()
		{
		}

		public string Artist { get; set; }
		public string Album { get; set; }
		public string Track { get; set; }
	}
}
