/*
 * Serves workout values to the web view by URI host. Each of the four keys maps to a delegate
 * passed into the constructor, so a value is read fresh on every request instead of being stored.
 * An unknown host throws at call time.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class BaseWorkoutDataProvider : IWebViewDataProvider
	{
		public const string SchemeString = "workout";
		public const string RecordLogIdKey = "record-log-id";
		public const string ShouldDisplayRepeatKey = "should-display-repeat";
		public const string ReferralSourceKey = "referral-source";
		public const string IsAppInitializedKey = "is-app-initialized";

		/// <summary>
		/// Any of these delegates may be null; the matching key then yields a null string rather
		/// than an error.
		/// </summary>
		private readonly Func<string> getRecordLogId;
		private readonly Func<string> getReferralSource;
		private readonly Func<string> getIsAppInitialized;
		private readonly Func<string> getShouldDisplayRepeat;

		public BaseWorkoutDataProvider(
			Func<string> getRecordLogId,
			Func<string> getShouldDisplayRepeat,
			Func<string> getReferralSource,
			Func<string> getIsAppInitialized)
		{
			this.getRecordLogId = getRecordLogId;
			this.getShouldDisplayRepeat = getShouldDisplayRepeat;
			this.getReferralSource = getReferralSource;
			this.getIsAppInitialized = getIsAppInitialized;
		}

		public string Scheme => SchemeString;

		public Task<string> GetData(Uri uri)
		{
			string returnObject;
			switch (uri.Host)
			{
			case RecordLogIdKey:
				returnObject = getRecordLogId?.Invoke();
				break;
			case ShouldDisplayRepeatKey:
				returnObject = getShouldDisplayRepeat?.Invoke();
				break;
			case ReferralSourceKey:
				returnObject = getReferralSource?.Invoke();
				break;
			case IsAppInitializedKey:
				returnObject = getIsAppInitialized?.Invoke();
				break;
			default:
				// Thrown synchronously, before any task exists, and the message carries the full
				// original URI text.
				throw new KeyNotSupportedException($"BaseWorkout didn't recognize key {uri.OriginalString}");
			}
			return Task.FromResult(returnObject);
		}

		/// <summary>
		/// Lists the same four keys the switch in GetData accepts, so both must change together
		/// when a key is added.
		/// </summary>
		public string[] GetAllSupportedKeys() => new string[]
		{
			RecordLogIdKey,
			ShouldDisplayRepeatKey,
			ReferralSourceKey,
			IsAppInitializedKey
		};
	}
}
