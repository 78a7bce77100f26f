// Stand-in for the Segment analytics client library: the client's settings.
using System;

namespace Segment
{
	public class Config
	{
		/// <summary>
		/// Where the tracking API is; a setting, so a run can point it at a local server.
		/// </summary>
		public string Host { get; set; } = "https://api.segment.io";

		public TimeSpan Timeout { get; private set; } = TimeSpan.FromSeconds(5);

		public Config SetTimeout(TimeSpan timeout)
		{
			Timeout = timeout;
			return this;
		}
	}
}
