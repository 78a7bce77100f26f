using System;

namespace fenreVio.Extensions
{
	public static class ExceptionExtensions
	{
		/// <summary>
		/// One line: the exception's type and message, then those of its inner exceptions.
		/// </summary>
		public static string ToConciseString(this Exception exception)
		{
			if (exception == null)
			{
				return string.Empty;
			}

			var text = $"{exception.GetType().Name}: {exception.Message}";
			return exception.InnerException == null ? text : $"{text} ---> {exception.InnerException.ToConciseString()}";
		}
	}
}
