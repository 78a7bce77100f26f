// Stand-in for the Segment analytics client library: the client's settings.
using System;

namespace Segment
{
	public class Config
	{
		/// <summary>
		/// Where the tracking API is; a setting, so a run can point it at a local server (the
		/// environment variable SEGMENT_HOST, e.g. the API stand-in's http://127.0.0.1:5000/segment).
		/// </summary>
		public string Host { get; set; } = Environment.GetEnvironmentVariable("SEGMENT_HOST") ?? "https://api.segment.io";

		public TimeSpan Timeout { get; private set; } = TimeSpan.FromSeconds(5);

		public Config SetTimeout(TimeSpan timeout)
		{
			Timeout = timeout;
			return this;
		}
	}
}
