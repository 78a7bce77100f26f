/*
 * Holds the fields ReplyParser extracts from a reply, plus a check for full success.
 */
namespace Shire.Core.Api.CyberSource.Reply {
	public class ReplyResponse {
		public const string DecisionAccept = "ACCEPT";
		public const string SuccessResponse = "100";
		public string Decision { get; set; }
		public string MerchantReferenceCode { get; set; }
		public string PaySubscriptionReplyReasonCode { get; set; }
		public string PaySubscriptionReplySubscriptionId { get; set; }
		public string PurchaseTotalsCurrency { get; set; }
		public string ReasonCode { get; set; }
		public string ReasonCodeDefinition { get; set; }
		public string RequestId { get; set; }
		public bool AvsResponseCodeIsValid { get; set; }
		public string AvsResponseCode { get; set; }

		/// <summary>
		/// True only when the AVS check passed, Decision is exactly "ACCEPT" and ReasonCode is
		/// exactly "100"; string.Equals here is ordinal and case-sensitive.
		/// </summary>
		public bool IsSuccessfulResponse() {
			return AvsResponseCodeIsValid && Decision.Equals(DecisionAccept) && ReasonCode.Equals(SuccessResponse);
		}
	}
}
