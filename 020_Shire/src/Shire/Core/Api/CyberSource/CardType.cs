/*
 * Maps a card-brand enum to the three-digit string codes declared above it, through an extension
 * method that CardInfo calls.
 */
namespace Shire.Core.Api.CyberSource
{
    public static class CardType
    {
        public const string VisaCardType = "001";
        public const string MasterCardCardType = "002";
        public const string AmercianExpressCardType = "003";
        public const string DiscoverCardType = "004";

        public enum CardTypes
        {
            Visa,
            MasterCard,
            AmericanExpress,
            DiscoverCard,
            Discover
        }

        /// <summary>
        /// Discover has no case of its own, so it falls to the default and returns "001". Any value
        /// cast outside the enum does the same.
        /// </summary>
        public static string GetCardType(this CardTypes cardType)
        {
            switch (cardType)
            {
                case CardTypes.Visa:
                    return VisaCardType;
                case CardTypes.MasterCard:
                    return MasterCardCardType;
                case CardTypes.AmericanExpress:
                    return AmercianExpressCardType;
                case CardTypes.DiscoverCard:
                    return DiscoverCardType;
                default:
                    return VisaCardType;
            }
        }
    }
}
