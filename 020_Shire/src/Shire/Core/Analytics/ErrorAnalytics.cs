/*
 * Extension methods on ICoreAnalytics that report errors the app has recovered from. Each one
 * builds a metadata dictionary from its arguments and returns the Task from PostEvent under one of
 * the fixed event names below. Every name starts with Prefix, so all handled-error events share
 * one searchable leading string. Exceptions are reduced to their runtime type name and message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Analytics
{
	public static class ErrorAnalytics
	{
		////
		// NOTE: FOR ALERTING WE PREFIX ALL HANDLED ERROR EVENTS
		//       | Handled Error: Event ...
		////
		private const string Prefix = "Handled Error: ";

		private const string KeyNotFoundForUser = Prefix + "Key Not Found For Authenticated User";
		private const string StuckEnablingWifi  = Prefix + "Stuck Enabling Wifi";
		private const string WifiEnabledSlowly  = Prefix + "Wifi Enabled After Warning";
		private const string FatalityError      = Prefix + "Fatality";
		private const string FeatureFlagError   = Prefix + "Feature Flag";

		public static Task HandledKeyNotFoundForUserError(this ICoreAnalytics analytics, string userId, KeyNotFoundException exception)
		{
			// GetType().ToString() gives the full runtime type name, e.g.
			// System.Collections.Generic.KeyNotFoundException, so a subclass is reported under its
			// own name rather than the declared parameter type.
			var metadata = new Dictionary<string, object> {
				{ "exception", exception.GetType().ToString() },
				{ "message", exception.Message },
				{ "userId", userId }
			};

			return analytics.PostEvent(KeyNotFoundForUser, metadata);
		}

		public static Task HandledStuckEnablingWifiError(this ICoreAnalytics analytics)
		{
			// Posts an empty dictionary rather than null, so PostEvent receives a metadata object
			// for this event too.
			return analytics.PostEvent(StuckEnablingWifi, new Dictionary<string, object>());
		}

		public static Task HandledWifiEnabledSlowlyError(this ICoreAnalytics analytics, double enablingToEnabledDelay)
		{
			// The delay is passed through as a raw double; no unit conversion or rounding happens
			// here.
			var metadata = new Dictionary<string, object> {
				{ "delay", enablingToEnabledDelay }
			};
			return analytics.PostEvent(WifiEnabledSlowly, metadata);
		}

		public static Task HandledFatalityError(this ICoreAnalytics analytics, Exception exception)
		{
			var metadata = new Dictionary<string, object> {
				{ "exception", exception.GetType().ToString() },
				{ "message", exception.Message }
			};
			return analytics.PostEvent(FatalityError, metadata);
		}

		public static Task HandledFeatureFlagError(this ICoreAnalytics analytics, string key, Exception exception)
		{
			var metadata = new Dictionary<string, object> {
				{ "featureFlagKey", key },
				{ "exception", exception.GetType().ToString() },
				{ "message", exception.Message }
			};
			return analytics.PostEvent(FeatureFlagError, metadata);
		}
	}
}
