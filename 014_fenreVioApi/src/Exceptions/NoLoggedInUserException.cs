/*
 * Exception whose only behaviour is passing an optional message, null by default, to the base
 * Exception.
 */
using System;

namespace fenreVio.Api.Exceptions
{
	public class NoLoggedInUserException : Exception
	{
		public NoLoggedInUserException(string message = null) : base(message)
		{

		}
	}
}
