/*
 * Serializable exception carrying a message; the protected constructor lets runtime serialization
 * rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace Shire.Core.CrashReporter
{
	[Serializable]
	public class CrashSerializationException : Exception
	{
		public CrashSerializationException(string message)
			: base(message)
		{
		}

		protected CrashSerializationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
