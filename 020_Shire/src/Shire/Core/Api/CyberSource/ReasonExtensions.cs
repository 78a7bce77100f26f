/*
 * Gives a readable description for each numeric reply reason in the nested Reason enum. Each
 * member's value equals the number its name spells, so an integer reason read from a reply can be
 * cast to Reason and passed to GetDefinitions. The descriptions are private string constants
 * grouped by hundreds: 1xx for success, missing or invalid fields and system errors; 2xx for
 * declines; 4xx for fraud, address, authentication and review results; 520; and 7xx for export
 * restrictions. GetDefinitions is a plain switch from member to constant. Any value without a
 * case, whether a missing member or an unlisted integer, gets a fixed fallback text.
 */
using System.Linq;

namespace Shire.Core.Api.CyberSource
{
    public static class ReasonExtensions
    {
        /// <summary>
        /// Only 100 reports plain success; the other 1xx texts begin with Declined or Error, apart
        /// from 110, which reports a partial approval.
        /// </summary>
        private const string OneHundredDescription =
            "Successful transaction";

        /// <summary>
        /// 101 means required fields were absent, while 102 means fields were present but invalid;
        /// both are faults in the request rather than the card.
        /// </summary>
        private const string OneHundredOneDescription =
            "Declined - The request is missing one or more fields";

        private const string OneHundredTwoDescription =
            "Declined - One or more fields in the request contains invalid data";

        /// <summary>
        /// The 15-minute window is part of the text only; nothing in this class tracks time or
        /// compares merchant reference codes.
        /// </summary>
        private const string OneHundredFourDescription =
            "Declined - The merchantReferenceCode sent with this authorization request matches the merchantReferenceCode of another authorization request that you sent in the last 15 minutes.";

        /// <summary>
        /// 110 reports that only part of the amount was approved; it is neither the success text of
        /// 100 nor a decline.
        /// </summary>
        private const string OneHundredTenDescription =
            "Partial amount was approved";

        /// <summary>
        /// 150 to 152 describe failures on the receiving side, not card declines; 151 explicitly
        /// leaves out timeouts between client and server.
        /// </summary>
        private const string OneHundredFiftyDescription =
            "Error - General system failure.";

        private const string OneHundredFiftyOneDescription =
            "Error - The request was received but there was a server timeout. This error does not include timeouts between the client and the server.";

        private const string OneHundredFiftyTwoDescription =
            "Error: The request was received, but a service did not finish running in time";

        // DECLINE REASONS
        private const string TwoHundredDescription =
            "Soft Decline - The authorization request was approved by the issuing bank but declined by CyberSource because it did not pass the Address Verification Service (AVS) check.";

        /// <summary>
        /// The 2xx block holds hard declines, soft declines (200 and 230, approved by the bank but
        /// failing a check) and one processor timeout (250) whose text starts with Error.
        /// </summary>
        private const string TwoHundredOneDescription =
            "Decline - The issuing bank has questions about the request. You do not receive an authorization code programmatically, but you might receive one verbally by calling the processor.";

        /// <summary>
        /// This text and the one for 242 contain \n\n breaks, so a GetDefinitions result may span
        /// several lines when shown.
        /// </summary>
        private const string TwoHundredTwoDescription =
            "Decline - Expired card. You might also receive this if the expiration date you provided does not match the date the issuing bank has on file.\n\nNote: The ccCreditService does not check the expiration date; instead, it passes the request to the payment processor. If the payment processor allows issuance of credits to expired cards, CyberSource does not limit this functionality.";

        /// <summary>
        /// 203, 220 and 233 are all general declines but differ in source: the issuing bank, a
        /// generic answer and the processor respectively.
        /// </summary>
        private const string TwoHundredThreeDescription =
            "Decline - General decline of the card. No other information provided by the issuing bank.";

        private const string TwoHundredFourDescription =
            "Decline - Insufficient funds in the account.";

        /// <summary>
        /// 205 and 221 point at the card or customer being lost, stolen or on a negative file,
        /// rather than at funds or limits.
        /// </summary>
        private const string TwoHundredFiveDescription =
            "Decline - Stolen or lost card.";

        private const string TwoHundredSevenDescription =
            "Decline - Issuing bank unavailable.";

        /// <summary>
        /// 208 covers both an inactive card and a card not allowed for card-not-present use; the
        /// text does not say which.
        /// </summary>
        private const string TwoHundredEightDescription =
            "Decline - Inactive card or card not authorized for card-not-present transactions";

        /// <summary>
        /// 209 is the American Express CID mismatch, 211 an invalid CVN, and 230 a soft decline
        /// after a failed CVN check.
        /// </summary>
        private const string TwoHundredNineDescription =
            "Decline - American Express Card Identification Digits (CID) did not match.";

        private const string TwoHundredTenDescription =
            "Decline - The card has reached the credit limit.";

        private const string TwoHundredElevenDescription =
            "Decline - Invalid Card Verification Number (CVN).";

        private const string TwoHundredTwentyDescription =
            "Decline - Generic Decline.";

        private const string TwoHundredTwentyOneDescription =
            "Decline - The customer matched an entry on the processor's negative file.";

        /// <summary>
        /// Adding a reason needs three matching edits: a constant, an enum member with the code as
        /// its value, and a case in GetDefinitions; otherwise the default text is returned.
        /// </summary>
        private const string TwoHundredTwentyTwoDescription =
            "Decline - customer's account is frozen";

        private const string TwoHundredThirtyDescription =
            "Soft Decline - The authorization request was approved by the issuing bank but declined by CyberSource because it did not pass the card verification number (CVN) check.";

        private const string TwoHundredThirtyOneDescription =
            "Decline - Invalid account number";

        /// <summary>
        /// 231, 232 and 240 concern the card number or card type itself, not the amount or account
        /// balance.
        /// </summary>
        private const string TwoHundredThirtyTwoDescription =
            "Decline - The card type is not accepted by the payment processor.";

        private const string TwoHundredThirtyThreeDescription =
            "Decline - General decline by the processor.";

        /// <summary>
        /// 234 points at the merchant's own configuration, not at the customer or card.
        /// </summary>
        private const string TwoHundredThirtyFourDescription =
            "Decline - There is a problem with your CyberSource merchant configuration.";

        /// <summary>
        /// 235 and 239 are amount mismatches against an earlier transaction; for example, a capture
        /// larger than its authorization gives 235.
        /// </summary>
        private const string TwoHundredThirtyFiveDescription =
            "Decline - The requested amount exceeds the originally authorized amount. Occurs, for example, if you try to capture an amount larger than the original authorization amount.";

        private const string TwoHundredThirtySixDescription =
            "Decline - Processor failure.";

        /// <summary>
        /// 237, 238 and 243 report that an earlier transaction was already reversed or settled; 243
        /// covers either case.
        /// </summary>
        private const string TwoHundredThirtySevenDescription =
            "Decline - The authorization has already been reversed.";

        private const string TwoHundredThirtyEightDescription =
            "Decline - The transaction has already been settled.";

        private const string TwoHundredThirtyNineDescription =
            "Decline - The requested transaction amount must match the previous transaction amount.";

        private const string TwoHundredFourtyDescription =
            "Decline - The card type sent is invalid or does not correlate with the credit card number.";

        private const string TwoHundredFourtyOneDescription =
            "Decline - The referenced request id is invalid for all follow-on transactions.";

        /// <summary>
        /// 242 is a capture with no unused authorization, for example a second capture against an
        /// authorization already captured.
        /// </summary>
        private const string TwoHundredFourtyTwoDescription =
            "Decline - The request ID is invalid.\n\nYou requested a capture, but there is no corresponding, unused authorization record. Occurs if there was not a previously successful authorization request or if the previously successful authorization has already been used in another capture request.";

        private const string TwoHundredFourtyThreeDescription =
            "Decline - The transaction has already been settled or reversed.";

        /// <summary>
        /// 246 and 247 concern voids: 246 is a void that can no longer be applied, and 247 is a
        /// credit for a capture already voided.
        /// </summary>
        private const string TwoHundredFourtySixDescription =
            "Decline - The capture or credit is not voidable because the capture or credit information has already been submitted to your processor. Or, you requested a void for a type of transaction that cannot be voided.";

        private const string TwoHundredFourtySevenDescription =
            "Decline - You requested a credit for a capture that was previously voided.";

        /// <summary>
        /// 248 is limited to boleto requests declined by the processor.
        /// </summary>
        private const string TwoHundredFourtyEightDescription =
            "Decline - The boleto request was declined by your processor.";

        /// <summary>
        /// 250 is a timeout at the payment processor, unlike 151 and 152, where the receiving
        /// service timed out or did not finish.
        /// </summary>
        private const string TwoHundredFiftyDescription =
            "Error - The request was received, but there was a timeout at the payment processor.";

        private const string TwoHundredFiftyOneDescription =
            "Decline - The Pinless Debit card's use frequency or maximum amount per use has been exceeded.";

        /// <summary>
        /// 254 is about the account's permission for stand-alone refunds, not the card.
        /// </summary>
        private const string TwoHundredFiftyFourDescription =
            "Decline - Account is prohibited from processing stand-alone refunds.";

        /// <summary>
        /// 400 is the only fraud-score entry and, with 200, 230 and 520, one of the four texts
        /// labelled Soft Decline.
        /// </summary>
        private const string FourHundredDescription =
            "Soft Decline - Fraud score exceeds threshold.";

        /// <summary>
        /// 450 to 461 are address verification results and, like 475 to 481 and 700 to 703, carry
        /// no Decline or Error prefix.
        /// </summary>
        private const string FourHundredFiftyDescription =
            "Apartment number missing or not found.";

        private const string FourHundredFiftyOneDescription =
            "Insufficient address information.";

        private const string FourHundredFiftyTwoDescription =
            "House/Box number not found on street.";

        /// <summary>
        /// 453 and 459 both report multiple address matches; 459 is the international variant.
        /// </summary>
        private const string FourHundredFiftyThreeDescription =
            "Multiple address matches were found.";

        private const string FourHundredFiftyFourDescription =
            "P.O. Box identifier not found or out of range.";

        private const string FourHundredFiftyFiveDescription =
            "Route service identifier not found or out of range.";

        private const string FourHundredFiftySixDescription =
            "Street name not found in Postal code.";

        private const string FourHundredFiftySevenDescription =
            "Postal code not found in database.";

        private const string FourHundredFiftyEighDescription =
            "Unable to verify or correct address.";

        private const string FourHundredFiftyNineDescription =
            "Multiple addres matches were found (international)";

        /// <summary>
        /// 460 is the catch-all for a failed address match with no reason given.
        /// </summary>
        private const string FourHundredSixtyDescription =
            "Address match not found (no reason given)";

        private const string FourHundredSixtyOneDescription =
            "Unsupported character set";

        /// <summary>
        /// 475 asks for payer authentication before continuing, while 476 reports that
        /// authentication was attempted and failed.
        /// </summary>
        private const string FourHundredSeventyFiveDescription =
            "The cardholder is enrolled in Payer Authentication. Please authenticate the cardholder before continuing with the transaction.";

        private const string FourHundredSeventySixDescription =
            "Encountered a Payer Authentication problem. Payer could not be authenticated.";

        /// <summary>
        /// 480 holds the order for review, while 481 rejects it outright.
        /// </summary>
        private const string FourHundredEightyDescription =
            "The order is marked for review by Decision Manager";

        private const string FourHundredEightyOneDescription =
            "The order has been rejected by Decision Manager";

        /// <summary>
        /// 520 is a soft decline where the bank approved but the account's authorization settings
        /// declined.
        /// </summary>
        private const string FiveHundredTwentyDescription =
            "Soft Decline - The authorization request was approved by the issuing bank but declined by CyberSource based on your Smart Authorization settings.";

        // RESTRICTIONS DESCRIPTIONS
        private const string SevenHundredDescription =
            "The customer matched the Denied Parties List";

        /// <summary>
        /// 701 to 703 match countries taken from billing or shipping, email, and hostname or IP
        /// data; 700 is a denied-parties match.
        /// </summary>
        private const string SevenHundredOneDescription =
            "Export bill_country/ship_country match";

        private const string SevenHundredTwoDescription =
            "Export email_country match";

        private const string SevenHundredThreeDescription =
            "Export hostname_country/ip_country match";

        /// <summary>
        /// Returns the description for a reason through one switch; for example, (Reason)204 gives
        /// the insufficient-funds text, while (Reason)206 compiles and runs but has no case and
        /// gives the fallback.
        /// </summary>
        public static string GetDefinitions(this Reason reason)
        {
            // Each case returns at once, so there is no fall-through and the order of cases has no
            // effect on the result.
            switch (reason)
            {
                case Reason.OneHundred:
                    return OneHundredDescription;
                case Reason.OneHundredOne:
                    return OneHundredOneDescription;
                case Reason.OneHundredTwo:
                    return OneHundredTwoDescription;
                case Reason.OneHundredFour:
                    return OneHundredFourDescription;
                case Reason.OneHundredTen:
                    return OneHundredTenDescription;
                case Reason.OneHundredFifty:
                    return OneHundredFiftyDescription;
                case Reason.OneHundredFiftyOne:
                    return OneHundredFiftyOneDescription;
                case Reason.OneHundredFiftyTwo:
                    return OneHundredFiftyTwoDescription;
                // The 2xx cases follow the same numeric order as the constants and the enum, so
                // each case can be checked against its constant in sequence.
                case Reason.TwoHundred:
                    return TwoHundredDescription;
                case Reason.TwoHundredOne:
                    return TwoHundredOneDescription;
                case Reason.TwoHundredTwo:
                    return TwoHundredTwoDescription;
                case Reason.TwoHundredThree:
                    return TwoHundredThreeDescription;
								case Reason.TwoHundredFour:
									return TwoHundredFourDescription;
                case Reason.TwoHundredFive:
                    return TwoHundredFiveDescription;
                case Reason.TwoHundredSeven:
                    return TwoHundredSevenDescription;
                case Reason.TwoHundredEight:
                    return TwoHundredEightDescription;
                case Reason.TwoHundredNine:
                    return TwoHundredNineDescription;
                case Reason.TwoHundredTen:
                    return TwoHundredTenDescription;
                case Reason.TwoHundredEleven:
                    return TwoHundredElevenDescription;
                case Reason.TwoHundredTwenty:
                    return TwoHundredTwentyDescription;
                case Reason.TwoHundredTwentyOne:
                    return TwoHundredTwentyOneDescription;
								case Reason.TwoHundredTwentyTwo:
									return TwoHundredTwentyTwoDescription;
								case Reason.TwoHundredThirty:
                    return TwoHundredThirtyDescription;
                case Reason.TwoHundredThirtyOne:
                    return TwoHundredThirtyOneDescription;
                case Reason.TwoHundredThirtyTwo:
                    return TwoHundredThirtyTwoDescription;
                case Reason.TwoHundredThirtyThree:
                    return TwoHundredThirtyThreeDescription;
                case Reason.TwoHundredThirtyFour:
                    return TwoHundredThirtyFourDescription;
                case Reason.TwoHundredThirtyFive:
                    return TwoHundredThirtyFiveDescription;
                case Reason.TwoHundredThirtySix:
                    return TwoHundredThirtySixDescription;
                case Reason.TwoHundredThirtySeven:
                    return TwoHundredThirtySevenDescription;
                case Reason.TwoHundredThirtyEight:
                    return TwoHundredThirtyEightDescription;
                case Reason.TwoHundredThirtyNine:
                    return TwoHundredThirtyNineDescription;
                case Reason.TwoHundredFourty:
                    return TwoHundredFourtyDescription;
                case Reason.TwoHundredFourtyOne:
                    return TwoHundredFourtyOneDescription;
                case Reason.TwoHundredFourtyTwo:
                    return TwoHundredFourtyTwoDescription;
                case Reason.TwoHundredFourtyThree:
                    return TwoHundredFourtyThreeDescription;
                case Reason.TwoHundredFourtySix:
                    return TwoHundredFourtySixDescription;
                case Reason.TwoHundredFourtySeven:
                    return TwoHundredFourtySevenDescription;
                case Reason.TwoHundredFourtyEight:
                    return TwoHundredFourtyEightDescription;
                case Reason.TwoHundredFifty:
                    return TwoHundredFiftyDescription;
                case Reason.TwoHundredFiftyOne:
                    return TwoHundredFiftyOneDescription;
                case Reason.TwoHundredFiftyFour:
                    return TwoHundredFiftyFourDescription;
                // From here the cases cover fraud, address verification, payer authentication and
                // review results.
                case Reason.FourHundred:
                    return FourHundredDescription;
                case Reason.FourHundredFifty:
                    return FourHundredFiftyDescription;
                case Reason.FourHundredFiftyOne:
                    return FourHundredFiftyOneDescription;
                case Reason.FourHundredFiftyTwo:
                    return FourHundredFiftyTwoDescription;
                case Reason.FourHundredFiftyThree:
                    return FourHundredFiftyThreeDescription;
                case Reason.FourHundredFiftyFour:
                    return FourHundredFiftyFourDescription;
                case Reason.FourHundredFiftyFive:
                    return FourHundredFiftyFiveDescription;
                case Reason.FourHundredFiftySix:
                    return FourHundredFiftySixDescription;
                case Reason.FourHundredFiftySeven:
                    return FourHundredFiftySevenDescription;
                case Reason.FourHundredFiftyEight:
                    return FourHundredFiftyEighDescription;
                case Reason.FourHundredFiftyNine:
                    return FourHundredFiftyNineDescription;
                case Reason.FourHundredSixty:
                    return FourHundredSixtyDescription;
                case Reason.FourHundredSixtyOne:
                    return FourHundredSixtyOneDescription;
                case Reason.FourHundredSeventyFive:
                    return FourHundredSeventyFiveDescription;
                case Reason.FourHundredSeventySix:
                    return FourHundredSeventySixDescription;
                case Reason.FourHundredEighty:
                    return FourHundredEightyDescription;
                case Reason.FourHundredEightyOne:
                    return FourHundredEightyOneDescription;
                case Reason.FiveHundredTwenty:
                    return FiveHundredTwentyDescription;
                // The 7xx cases are the restriction codes, the highest values in the enum.
                case Reason.SevenHundred:
                    return SevenHundredDescription;
                case Reason.SevenHundredOne:
                    return SevenHundredOneDescription;
                case Reason.SevenHundredTwo:
                    return SevenHundredTwoDescription;
                case Reason.SevenHundredThree:
                    return SevenHundredThreeDescription;
                // Reached for any value without a case, including gaps such as 103, 206 or 600, so
                // the method never returns null.
                default:
                    return "No reason found.";
            }
        }

        /// <summary>
        /// Each member's value is set to the number its name spells, so (int)reason is the reason
        /// code itself and an integer from a reply can be cast back; gaps such as 103, 206 or 212
        /// to 219 have no member.
        /// </summary>
        public enum Reason
        {
            OneHundred = 100,
            OneHundredOne = 101,
            OneHundredTwo = 102,
            OneHundredFour = 104,
            OneHundredTen = 110,
            OneHundredFifty = 150,
            OneHundredFiftyOne = 151,
            OneHundredFiftyTwo = 152,
            TwoHundred = 200,
            TwoHundredOne = 201,
            TwoHundredTwo = 202,
            TwoHundredThree = 203,
            TwoHundredFour = 204,
            TwoHundredFive = 205,
            TwoHundredSeven = 207,
            TwoHundredEight = 208,
            TwoHundredNine = 209,
            TwoHundredTen = 210,
            TwoHundredEleven = 211,
            TwoHundredTwenty = 220,
            TwoHundredTwentyOne = 221,
						TwoHundredTwentyTwo = 222,
            TwoHundredThirty = 230,
            TwoHundredThirtyOne = 231,
            TwoHundredThirtyTwo = 232,
            TwoHundredThirtyThree = 233,
            TwoHundredThirtyFour = 234,
            TwoHundredThirtyFive = 235,
            TwoHundredThirtySix = 236,
            TwoHundredThirtySeven = 237,
            TwoHundredThirtyEight = 238,
            TwoHundredThirtyNine = 239,
            TwoHundredFourty = 240,
            TwoHundredFourtyOne = 241,
            TwoHundredFourtyTwo = 242,
            TwoHundredFourtyThree = 243,
            TwoHundredFourtySix = 246,
            TwoHundredFourtySeven = 247,
            TwoHundredFourtyEight = 248,
            TwoHundredFifty = 250,
            TwoHundredFiftyOne = 251,
            TwoHundredFiftyFour = 254,
            /// <summary>
            /// No members lie between 254 and 400, between 481 and 520, or between 520 and 700.
            /// </summary>
            FourHundred = 400,
            FourHundredFifty = 450,
            FourHundredFiftyOne = 451,
            FourHundredFiftyTwo = 452,
            FourHundredFiftyThree = 453,
            FourHundredFiftyFour = 454,
            FourHundredFiftyFive = 455,
            FourHundredFiftySix = 456,
            FourHundredFiftySeven = 457,
            FourHundredFiftyEight = 458,
            FourHundredFiftyNine = 459,
            FourHundredSixty = 460,
            FourHundredSixtyOne = 461,
            FourHundredSeventyFive = 475,
            FourHundredSeventySix = 476,
            FourHundredEighty = 480,
            FourHundredEightyOne = 481,
            FiveHundredTwenty = 520,
            /// <summary>
            /// 700 to 703 are the restriction codes matching the constants grouped under
            /// RESTRICTIONS DESCRIPTIONS.
            /// </summary>
            SevenHundred = 700,
            SevenHundredOne = 701,
            SevenHundredTwo = 702,
            SevenHundredThree = 703
        }
    }
}
