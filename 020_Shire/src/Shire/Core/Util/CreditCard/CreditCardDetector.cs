/*
 * Turns a typed card number into an issuer and a validity verdict. The constructor strips
 * whitespace, and only an all-digit number goes on to DetectBrand, which tries prefix ranges in a
 * fixed order and returns the first issuer whose range holds the leading digits. IsValid then
 * needs a known issuer, a length LengthFits accepts for it, and a Luhn sum that is a multiple of
 * ten.
 */
using System.Linq;

namespace Shire.Core.Util.CreditCard
{
    /// <summary>
    /// Reads a card number as typed (spaces allowed): its issuer from the number's leading digits and
    /// whether the number is valid (issuer known, a length the issuer uses, Luhn check digit).
    /// </summary>
    public class CreditCardDetector
    {
        readonly string number;

        public CreditCardDetector(string cardNumber)
        {
            number = (cardNumber ?? string.Empty).RemoveWhiteSpace();
            // Non-digit input is never parsed, so the int.Parse in StartsWithIn only ever sees
            // digits. An empty number counts as all digits and gets Unknown from the length check
            // in DetectBrand.
            Brand = number.All(char.IsDigit) ? DetectBrand(number) : CardIssuer.Unknown;
        }

        public CardIssuer Brand { get; }

        public bool IsValid()
        {
            // Unknown is ruled out first, so the default case in LengthFits is reached only by
            // issuers without a case of their own, such as MasterCard.
            return Brand != CardIssuer.Unknown
                && LengthFits(Brand, number.Length)
                && PassesLuhn(number);
        }

        static CardIssuer DetectBrand(string n)
        {
            if (n.Length < 2)
                return CardIssuer.Unknown;

            if (StartsWithIn(n, 2, 34, 34) || StartsWithIn(n, 2, 37, 37))
                return CardIssuer.AmericanExpress;
            if (StartsWithIn(n, 3, 300, 305) || StartsWithIn(n, 2, 36, 36) || StartsWithIn(n, 2, 38, 39))
                return CardIssuer.DinersClub;
            if (StartsWithIn(n, 4, 3528, 3589))
                return CardIssuer.JCB;
            if (StartsWithIn(n, 4, 6011, 6011) || StartsWithIn(n, 3, 644, 649) || StartsWithIn(n, 2, 65, 65))
                return CardIssuer.Discover;
            if (StartsWithIn(n, 2, 62, 62))
                return CardIssuer.ChinaUnionPay;
            if (StartsWithIn(n, 2, 51, 55) || StartsWithIn(n, 4, 2221, 2720))
                return CardIssuer.MasterCard;
            if (StartsWithIn(n, 4, 5018, 5018) || StartsWithIn(n, 4, 5020, 5020) || StartsWithIn(n, 4, 5038, 5038)
                || StartsWithIn(n, 4, 6304, 6304) || StartsWithIn(n, 4, 6759, 6763))
                return CardIssuer.Maestro;
            if (StartsWithIn(n, 1, 4, 4))
                return CardIssuer.Visa;

            return CardIssuer.Unknown;
        }

        static bool StartsWithIn(string n, int digits, int from, int to)
        {
            if (n.Length < digits)
                return false;
            // The prefix is the first digits read as a number: with 4 digits, "60110000..." gives
            // 6011.
            var prefix = int.Parse(n.Substring(0, digits));
            return prefix >= from && prefix <= to;
        }

        static bool LengthFits(CardIssuer brand, int length)
        {
            switch (brand)
            {
                case CardIssuer.AmericanExpress:
                    return length == 15;
                case CardIssuer.DinersClub:
                    return length >= 14 && length <= 19;
                case CardIssuer.Visa:
                    return length == 13 || length == 16 || length == 19;
                case CardIssuer.Maestro:
                    return length >= 12 && length <= 19;
                case CardIssuer.ChinaUnionPay:
                case CardIssuer.JCB:
                case CardIssuer.Discover:
                    return length >= 16 && length <= 19;
                default:
                    // MasterCard, and any other issuer without a case, must be exactly 16 digits
                    // long.
                    return length == 16;
            }
        }

        static bool PassesLuhn(string n)
        {
            var sum = 0;
            // Doubling starts at the second digit from the right, so the check digit itself is
            // added as it stands.
            var doubleIt = false;
            for (var i = n.Length - 1; i >= 0; i--)
            {
                var d = n[i] - '0';
                if (doubleIt)
                {
                    d *= 2;
                    // A doubled digit over 9 counts as the sum of its digits: 8 doubles to 16,
                    // which counts as 7. For "59", 9 plus 5 doubled to 10, less 9, gives 1, for a
                    // sum of 10, which passes.
                    if (d > 9)
                        d -= 9;
                }
                sum += d;
                doubleIt = !doubleIt;
            }
            return sum % 10 == 0;
        }
    }
}
