/*
 * Reports a drive motor fault as a console error with a timeout stream attached, and builds its
 * user text from a localized template.
 */
using System;
using Pelrenia.FitPro2.Core.Features;
using Pelrenia.FitPro2.Core.Resources;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.FitPro2.Core
{
	public class DriveMotorError : IConsoleError, ITimedError
	{
		/// <summary>
		/// Fills {errorCode} with the enum's numeric value and {errorName} with its name.
		/// </summary>
		public string UserFriendlyLocalizedDescription { get => FitPro2Strings.drive_motor_error_description.Replace("{errorCode}", string.Format("{0}", (int)ErrorCode)).Replace("{errorName}", string.Format("{0}", ErrorCode)); }
		
		public DriveMotorErrorCode ErrorCode { get; }

		public IObservable<TimeSpan> Timeout { get; }

		public DriveMotorError(DriveMotorErrorCode errorCode, IObservable<TimeSpan> timeout)
		{
			ErrorCode = errorCode;
			Timeout = timeout;
		}
	}
}
