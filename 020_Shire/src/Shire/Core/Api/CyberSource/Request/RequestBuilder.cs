/*
 * Builds the SOAP envelope for a card request that creates a stored on-demand subscription
 * profile. The header carries a WS-Security username token. Its password is the live or test
 * transaction keys, chosen by liveServer and passed through TransformString. The body fills
 * billing and card fields from CardInfo, fixes the currency to USD and the recurring amount to
 * zero, and enables paySubscriptionCreateService. ReplyParser then reads the subscription ID from
 * the reply.
 */
using System.Xml.Linq;
using fenreVio.Api.Support;

namespace Shire.Core.Api.CyberSource.Request {
	public static class RequestBuilder {
		/// <summary>
		/// liveServer defaults to true, so callers must pass false explicitly to get the test keys.
		/// </summary>
		public static XDocument BuildRequest(CardInfo cardInfo, bool liveServer = true) {
			XNamespace soapenv = "http://schemas.xmlsoap.org/soap/envelope/";
			XNamespace wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
			// Every body element uses this namespace, the same one ReplyParser reads replies in.
			XNamespace ns = "urn:schemas-cybersource-com:transaction-data-1.127";

			// Under SOAP 1.1, mustUnderstand set to 1 requires the receiver to process the
			// security header or return a fault. street2 is always sent as an empty element, and
			// XAttribute writes the run flag as the lowercase text "true".
			var request = new XDocument(
				new XDeclaration("1.0", "utf-8", string.Empty),
				new XElement(soapenv + "Envelope",
					new XAttribute(XNamespace.Xmlns + "soapenv", soapenv),
					new XElement(soapenv + "Header",
						new XElement(wsse + "Security",
							new XAttribute(soapenv + "mustUnderstand", "1"),
							new XAttribute(XNamespace.Xmlns + "wsse", wsse),
							new XElement(wsse + "UsernameToken",
								new XElement(wsse + "Username", "YOUR_MERCHANT_ID"),
								new XElement(wsse + "Password",
									new XAttribute("Type", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wssusername-token-profile-1.0#PasswordText"),
									liveServer ? AccountConstants.TransactionKeys.TransformString() : AccountConstants.TestTransactionKeys.TransformString()
								)
							)
						)
					),
					new XElement(soapenv + "Body",
						new XElement(ns + "requestMessage",
							new XElement(ns + "merchantID", "YOUR_MERCHANT_ID"),
							new XElement(ns + "merchantReferenceCode", "1111"),
							new XElement(ns + "billTo",
								new XElement(ns + "firstName", cardInfo.FirstName),
								new XElement(ns + "lastName", cardInfo.LastName),
								new XElement(ns + "street1", cardInfo.AddressInformation.Street),
								new XElement(ns + "street2", string.Empty),
								new XElement(ns + "city", cardInfo.AddressInformation.City),
								new XElement(ns + "state", cardInfo.AddressInformation.State),
								new XElement(ns + "postalCode", cardInfo.AddressInformation.PostalCode),
								new XElement(ns + "country", cardInfo.AddressInformation.Country),
								new XElement(ns + "email", cardInfo.Email)
							),
							new XElement(ns + "purchaseTotals",
								new XElement(ns + "currency", "USD")),
							new XElement(ns + "card",
								new XElement(ns + "accountNumber", cardInfo.CardNumber),
								new XElement(ns + "expirationMonth", cardInfo.ExpirationMonth),
								new XElement(ns + "expirationYear", cardInfo.ExpirationYear),
								new XElement(ns + "cvNumber", cardInfo.SecurityCode),
								new XElement(ns + "cardType", cardInfo.CreditCardType)
							),
							new XElement(ns + "subscription",
								new XElement(ns + "title", "On-Demand Profile"),
								new XElement(ns + "paymentMethod", "credit card")
							),
							new XElement(ns + "recurringSubscriptionInfo",
								new XElement(ns + "amount", "0"),
								new XElement(ns + "frequency", "on-demand")
							),
							new XElement(ns + "paySubscriptionCreateService",
								new XAttribute("run", true))
						)
					)
				)
			);
			return request;
		}
	}
}
