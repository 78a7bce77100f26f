/*
 * Exception for screen brightness failures; it carries only a message.
 */
using System;

namespace Wolf.Android.Ipc.Methods
{
	public class ScreenBrightnessException : Exception
	{
		public ScreenBrightnessException(string msg) : base(msg)
		{
		}
	}
}
