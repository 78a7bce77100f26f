using System;

namespace fenreVio.Logger.Exceptions
{
	/// <summary>
	/// The device reports no internet connection.
	/// </summary>
	public class NoInternetConnectionException : Exception
	{
		public NoInternetConnectionException()
			: base("No internet connection available.")
		{
		}
	}
}
