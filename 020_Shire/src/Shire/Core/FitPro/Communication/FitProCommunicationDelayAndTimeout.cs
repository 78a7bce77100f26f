/*
 * Value type that pairs a read delay with a timeout. The constructor chains to this() so a struct
 * can assign its auto-properties, and ToString prints both values.
 */
using System;

namespace Shire.Core.FitPro.Communication
{
	public struct FitProCommunicationDelayAndTimeout
	{
		public TimeSpan ReadDelay { get; set; }

		public TimeSpan Timeout { get; set; }

		public FitProCommunicationDelayAndTimeout(TimeSpan readDelay, TimeSpan timeout)
			: this()
		{
			ReadDelay = readDelay;
			Timeout = timeout;
		}

		public override string ToString()
		{
			return string.Format("[FitProCommunicationDelayAndTimeout: ReadDelay={0}, Timeout={1}]", ReadDelay, Timeout);
		}

	}
}
