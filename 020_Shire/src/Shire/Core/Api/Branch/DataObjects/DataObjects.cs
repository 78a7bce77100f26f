/*
 * JSON shapes for resolving a Branch short link. BranchLinkRequest is the outgoing body or query,
 * BranchLinkResponse is the reply, and BranchData is the payload the reply carries as a JSON
 * string inside its data field. Attributes map each property to its exact wire key, including the
 * +, $ and ~ prefixes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using fenreVio.Api.DataObjects;
using Newtonsoft.Json;

namespace Shire.Core.Api.Branch.DataObjects
{
	public class BranchLinkRequest
	{
		[JsonProperty(PropertyName = "push_identifier")]
		public string PushIdentifier { get; set; } 

		[JsonProperty(PropertyName = "os")]
		public string OS { get; set; } 

		[JsonProperty(PropertyName = "branch_key")]
		public string BranchKey { get; set; }
	}

	public class BranchLinkResponse
	{
		[JsonProperty(PropertyName = "session_id")]
		public string SessionId { get; set; }

		[JsonProperty(PropertyName = "identity_id")]
		public string IdentityId { get; set; }

		[JsonProperty(PropertyName = "link")]
		public string Link { get; set; }

		/// <summary>
		/// Holds the data field as raw text; BranchData parses it on demand.
		/// </summary>
		[JsonProperty(PropertyName = "data")]
		public string DataString { get; set; }

		/// <summary>
		/// Parses DataString again on every read, so each access costs a deserialization and
		/// returns a separate BranchData instance. Callers should read it once and keep the result.
		/// </summary>
		public BranchData BranchData => JsonConvert.DeserializeObject<BranchData>(DataString);

		[JsonProperty(PropertyName = "device_fingerprint_id")]
		public string DeviceFingerprintId { get; set; }
	}

	public class BranchData
	{
		[JsonProperty(PropertyName = "+match_guaranteed")]
		public bool MatchGuaranteed { get; set; }

		[JsonProperty(PropertyName = "$marketing_title")]
		public string MarketingTitle { get; set; }

		/// <summary>
		/// Read as an integer code, not as a name.
		/// </summary>
		[JsonProperty(PropertyName = "~creation_source")]
		public int CreationSource { get; set; }

		[JsonProperty(PropertyName = "~marketing")]
		public bool Marketing { get; set; }

		[JsonProperty(PropertyName = "+clicked_branch_link")]
		public bool ClickedBranchLink { get; set; }

		/// <summary>
		/// Read through UnixTimeConverter instead of Newtonsoft's default date handling.
		/// </summary>
		[JsonProperty(PropertyName = "+click_timestamp")]
        [JsonConverter(typeof(UnixTimeConverter))]
		public DateTime ClickTimestamp{ get; set; }

		[JsonProperty(PropertyName = "$one_time_use")]
		public bool OneTimeUser { get; set; }

		[JsonProperty(PropertyName = "~id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "$canonical_url")]
		public string CanonicalUrl { get; set; }

		[JsonProperty(PropertyName = "+is_first_session")]
		public bool IsFirstSession { get; set; }

		[JsonProperty(PropertyName = "~referring_link")]
		public string ReferringLink { get; set; }

		[JsonProperty(PropertyName = "~feature")]
		public string Feature { get; set; }
	}
}
