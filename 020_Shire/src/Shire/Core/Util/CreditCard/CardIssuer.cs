/*
 * Card issuers for payment entry, ending with Unknown, followed by the Mastercard alias.
 */
namespace Shire.Core.Util.CreditCard
{
    public enum CardIssuer
    {
        AmericanExpress,
        ChinaUnionPay,
        Dankort,
        DinersClub,
        Discover,
        Hipercard,
        JCB,
        Laser,
        Maestro,
        MasterCard,
        RuPay,
        Solo,
        Switch,
        Visa,
        Unknown,
        /// <summary>
        /// Has the same value as MasterCard (9), so the two names compare equal.
        /// </summary>
        Mastercard = MasterCard
    }
}
