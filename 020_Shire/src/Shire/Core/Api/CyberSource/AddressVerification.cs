/*
 * Decides whether an address-verification response code counts as a pass. It checks the code
 * against a whitelist drawn from three groups of single-letter codes. Some declared letters are
 * left out of the check, so those codes fail verification.
 */
using System;

namespace Shire.Core.Api.CyberSource
{
    public class AddressVerification
    {
        //AMEX Respone Code
        const string AmericanExpressCodeF = "F";
        const string AmericanExpressCodeH = "H";
        const string AmericanExpressCodeJ = "J";
        const string AmericanExpressCodeK = "K";
        const string AmericanExpressCodeL = "L";
        const string AmericanExpressCodeO = "O";
        const string AmericanExpressCodeQ = "Q";
        const string AmericanExpressCodeT = "T";
        const string AmericanExpressCodeV = "V";

        //International Visa
        const string InternationalVisaCodeB = "B";
        const string InternationalVisaCodeC = "C";
        const string InternationalVisaCodeD = "D";
        const string InternationalVisaCodeG = "G";
        const string InternationalVisaCodeI = "I";
        const string InternationalVisaCodeM = "M";
        const string InternationalVisaCodeP = "P";

        //Domestic Visa
        const string DomesticVisaCodeA = "A";
        const string DomesticVisaCodeE = "E";
        const string DomesticVisaCodeN = "N";
        const string DomesticVisaCodeR = "R";
        const string DomesticVisaCodeS = "S";
        const string DomesticVisaCodeU = "U";
        const string DomesticVisaCodeW = "W";
        const string DomesticVisaCodeX = "X";
        const string DomesticVisaCodeY = "Y";
        const string DomesticVisaCodeZ = "Z";

        /// <summary>
        /// Returns true for 18 letters: X, Y, Z, W, V, U, Q, S, R, P, L, J, G, E, D, M, F and H.
        /// The declared letters K, O, T, B, C, I, A and N return false, and so does any other
        /// string, including an empty one.
        /// </summary>
        public static bool AvsSuccessful(string avsResponseCode)
        {
            // string.Equals here is ordinal and case-sensitive, so "y" or " Y" fails. A null code
            // throws NullReferenceException before any comparison is made.
            return (avsResponseCode.Equals(AddressVerification.DomesticVisaCodeX)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeY)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeZ)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeW)
                || avsResponseCode.Equals(AddressVerification.AmericanExpressCodeV)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeU)
                || avsResponseCode.Equals(AddressVerification.AmericanExpressCodeQ)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeS)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeR)
                || avsResponseCode.Equals(AddressVerification.InternationalVisaCodeP)
                || avsResponseCode.Equals(AddressVerification.AmericanExpressCodeL)
                || avsResponseCode.Equals(AddressVerification.AmericanExpressCodeJ)
                || avsResponseCode.Equals(AddressVerification.InternationalVisaCodeG)
                || avsResponseCode.Equals(AddressVerification.DomesticVisaCodeE)
                || avsResponseCode.Equals(AddressVerification.InternationalVisaCodeD)
                || avsResponseCode.Equals(AddressVerification.InternationalVisaCodeM)
                || avsResponseCode.Equals(AddressVerification.AmericanExpressCodeF)
                || avsResponseCode.Equals(AddressVerification.AmericanExpressCodeH));
        }
    }
}
