/*
 * Reads a SOAP reply document into a new ReplyResponse. The reason code, decision and request ID
 * come from the replyMessage under the first SOAP Body. Only when that reason code maps to
 * Reason.OneHundred are the ccAuthReply AVS code and the paySubscriptionCreateReply subscription
 * ID read as well, and the AVS code is checked through AddressVerification. The replyResponse
 * field is replaced at the start of each ParseReply call.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Shire.Core.Api.CyberSource.Reply {
	public class ReplyParser {
		/// <summary>
		/// Reply elements outside this exact namespace are not found, and casting a missing element
		/// to string yields null.
		/// </summary>
		private readonly XNamespace ns = "urn:schemas-cybersource-com:transaction-data-1.127";
		private readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private ReplyResponse replyResponse;

		public ReplyResponse ParseReply(XDocument reply) {
			replyResponse = new ReplyResponse();

			var headerQuery =
				from b in reply.Descendants(soap + "Body")
				let header = b.Element(ns + "replyMessage")
				select new {
					MerchantReferenceCode = (string)header.Element(ns + "merchantReferenceCode"),
					RequestId = (string)header.Element(ns + "requestID"),
					Decision = (string)header.Element(ns + "decision"),
					ReasonCode = (string)header.Element(ns + "reasonCode"),
					RequestToken = (string)header.Element(ns + "requestToken")
				};
			var headers = headerQuery.ToList();

			// Only the first Body's header is used; int.Parse inside ParseReasonCodeToEnum throws
			// if the code is absent or not numeric.
			var reasonCode = ParseReasonCodeToEnum(headers.ElementAt(0).ReasonCode);

			// For any other reason code the AVS and subscription fields keep their defaults, so
			// AvsResponseCodeIsValid stays false and IsSuccessfulResponse returns false.
			if (reasonCode == ReasonExtensions.Reason.OneHundred) {
				var ccAuthReplyResult =
					from r in reply.Descendants(ns + "replyMessage")
					let items = r.Element(ns + "ccAuthReply")
					select new {
						ReasonCode = (string)items.Element(ns + "reasonCode"),
						AuthorizationCode = (string)items.Element(ns + "authorizationCode"),
						AvsCode = (string)items.Element(ns + "avsCode"),
						AvsCodeRaw = (string)items.Element(ns + "avsCodeRaw"),
						AuthorizedDateTime = (string)items.Element(ns + "authorizedDateTime"),
						ProcessorResponse = (string)items.Element(ns + "processorResponse"),
						ReconciliationId = (string)items.Element(ns + "reconciliationID"),
						AuthRecord = (string)items.Element(ns + "authRecord")
					};

				var ccReasonCodes = ccAuthReplyResult.ToList();

				var paySubscriptionCreateReplyResult =
					from r in reply.Descendants(ns + "replyMessage")
					let items = r.Element(ns + "paySubscriptionCreateReply")
					select new {
						ReasonCode = (string)items.Element(ns + "reasonCode"),
						SubscriptionId = (string)items.Element(ns + "subscriptionID")
					};

				var paySubscriptionReasonCodes = paySubscriptionCreateReplyResult.ToList();

				replyResponse.AvsResponseCode = ccReasonCodes.ElementAt(0).AvsCode;
				replyResponse.AvsResponseCodeIsValid = AddressVerification.AvsSuccessful(replyResponse.AvsResponseCode);
				replyResponse.PaySubscriptionReplySubscriptionId = paySubscriptionReasonCodes.ElementAt(0).SubscriptionId;
			}

			// These four fields are set for every reason code, including those that skip the block
			// above.
			replyResponse.ReasonCode = headers.ElementAt(0).ReasonCode;
			replyResponse.ReasonCodeDefinition = reasonCode.GetDefinitions();
			replyResponse.Decision = headers.ElementAt(0).Decision;
			replyResponse.RequestId = headers.ElementAt(0).RequestId;

			return replyResponse;
		}

		private ReasonExtensions.Reason ParseReasonCodeToEnum(string reasonCode) {
			// Enum.ToObject accepts any integer, so a code with no named member, such as 999,
			// still yields a Reason value.
			return (ReasonExtensions.Reason)Enum.ToObject(typeof(ReasonExtensions.Reason), int.Parse(reasonCode));
		}
	}
}
