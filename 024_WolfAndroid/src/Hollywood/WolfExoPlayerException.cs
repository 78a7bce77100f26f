/*
 * Wraps an exception, keeping it as InnerException and prefixing its message, so "timeout" becomes
 * "Wolf observed ExoPlayer exception: timeout".
 */
using System;

namespace Wolf.Android.Hollywood
{
	public class WolfExoPlayerException : Exception
	{
		public WolfExoPlayerException(Exception innerException)
			: base(CreateExceptionMessage(innerException), innerException)
		{
		}

		private static string CreateExceptionMessage(Exception innerException)
		{
			return "Wolf observed ExoPlayer exception: " + innerException.Message;
		}
	}
}
