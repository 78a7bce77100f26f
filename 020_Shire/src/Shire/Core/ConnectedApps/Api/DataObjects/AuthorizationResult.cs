using System;
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	/// <summary>
	/// The outcome of a connected app's authorization, read from the query properties of the
	/// callback url the web authenticator returns.
	/// </summary>
	public class AuthorizationResult
	{
		public const string ThirdPartyConnectionSuccessKey = "thirdPartyConnectionSuccess";

		public IDictionary<string, string> Properties { get; }

		/// <summary>
		/// True only when the callback says "true" (any case); a missing property is a failure.
		/// </summary>
		public bool ThirdPartyConnectionSuccess =>
			Properties != null
			&& Properties.TryGetValue(ThirdPartyConnectionSuccessKey, out var value)
			&& string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);

		public AuthorizationResult(IDictionary<string, string> properties)
		{
			Properties = properties ?? new Dictionary<string, string>();
		}

		public override string ToString()
		{
			return string.Join(", ", Properties.Select(x => $"{x.Key}={x.Value}"));
		}
	}
}
