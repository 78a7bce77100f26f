/*
 * Bundles cardholder, card and address details into one object. Every value is fixed by the
 * constructor except CreditCardType, which has a setter.
 */
namespace Shire.Core.Api.CyberSource
{
    public class CardInfo
    {
        public string FirstName { get; }
        public string LastName { get; }
        public string Email { get; }
        public string CardNumber { get; }
        public string ExpirationMonth { get; }
        public string ExpirationYear { get; }
        public string SecurityCode { get; }

        public AddressInformation AddressInformation { get; }

        public string CreditCardType { get; set; }

        /// <summary>
        /// Expiration month and year are kept as the strings given, with no parsing or range check.
        /// </summary>
        public CardInfo(string firstName, string lastName, string email, string cardNumber, string month, string year, string securityCode, CardType.CardTypes cardType, AddressInformation addressInfo)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            CardNumber = cardNumber;
            ExpirationMonth = month;
            ExpirationYear = year;
            SecurityCode = securityCode;
            this.AddressInformation = addressInfo;
            // The enum is turned into its three-digit code here, so MasterCard is stored as "002".
            // The property holds that string, not the enum.
            this.CreditCardType = CardType.GetCardType(cardType);
        }
    }
}
