/*
 * Defines shared colour constants as static readonly System.Drawing.Color fields, most built by
 * HexColorCache.Get from hex digit strings and a few by Color.FromArgb. All fields are set once,
 * in declaration order, when the class is first used, so reading a field never calls HexColorCache
 * again. Color is a struct, so each field holds its own value even where several fields pass the
 * same string.
 */
namespace Wolf.Core.Controls
{
    using System.Drawing;

    using Shire.Core.Util;

    public static class Colors
    {
        /// <summary>
        /// Eight-digit strings extend a six-digit colour with one more pair, as 2E3134 and 2E3134CC
        /// share their first six digits; how that pair is applied is decided by HexColorCache.Get.
        /// </summary>
        public static readonly Color DarkGreyNinetyPercent = HexColorCache.Get("363636E6");
        public static readonly Color DefaultMapRoute = HexColorCache.Get("0069D2");
        /// <summary>
        /// The four-argument Color.FromArgb takes alpha first, so alpha 137 of 255 leaves this
        /// 33,33,33 grey partly see-through, while FenrevioBlue below uses 255 for full opacity.
        /// Any argument outside 0 to 255 throws ArgumentException during type initialization, which
        /// surfaces as a TypeInitializationException on first use of the class.
        /// </summary>
        public static readonly Color GenderNotSelectedColor = Color.FromArgb(137, 33, 33, 33);
        public static readonly Color FenrevioBlue = Color.FromArgb(255, 0, 150, 214);
        public static readonly Color FenrevioTextGrey = Color.FromArgb(204, 21, 21, 21);
        /// <summary>
        /// FenrevioTextGrey and FenrevioTextSecondaryGrey share the 21,21,21 grey and differ only
        /// in alpha, 204 against 138.
        /// </summary>
        public static readonly Color FenrevioTextSecondaryGrey = Color.FromArgb(138, 21, 21, 21);
        /// <summary>
        /// The three-argument Color.FromArgb sets alpha to 255, so this colour is fully opaque.
        /// </summary>
        public static readonly Color MapPolylineColor = Color.FromArgb(51, 204, 255);
        /// <summary>
        /// Built from the same four numbers as FenrevioTextSecondaryGrey, yet it is a separate
        /// field, so either can change alone.
        /// </summary>
        public static readonly Color StatInfoBoxImageColor = Color.FromArgb(138, 21, 21, 21);
        /// <summary>
        /// Has the same first six digits as Named2E3134, plus a trailing pair.
        /// </summary>
        public static readonly Color RatingPopupTriangleColor = HexColorCache.Get("2E3134CC");
        public static readonly Color RatingEmptyStarColor = Color.FromArgb(138, 255, 255, 255);
        /// <summary>
        /// SliderIncrementColor and ThumbSliderColor pass the identical string, as do Named2E3134,
        /// AudioSettingsUnHighlightedColor and HRZoneDefaultHeaderBackground further down; changing
        /// one of them leaves the others as they are.
        /// </summary>
        public static readonly Color SliderIncrementColor = HexColorCache.Get("2E3134");
        public static readonly Color ThumbSliderColor = HexColorCache.Get("2E3134");
        /// <summary>
        /// The trailing pair here is written partly in lowercase; whether case matters is up to
        /// HexColorCache.Get.
        /// </summary>
        public static readonly Color OnboardingBlueColor = HexColorCache.Get("000C28e2");
        /// <summary>
        /// Four avatar colours, one for each letter range in the field names.
        /// </summary>
        public static readonly Color AvatarAtoF = HexColorCache.Get("1260CB");
        public static readonly Color AvatarGtoL = HexColorCache.Get("1C8FCF");
        public static readonly Color AvatarMtoR = HexColorCache.Get("39E2A0");
        public static readonly Color AvatarStoZ = HexColorCache.Get("BCDF2E");

        /// <summary>
        /// Most Named fields spell their hex string in their name, so the name gives the digits
        /// passed rather than a separate setting. Suffixed names such as Named0069D232 carry the
        /// eight-digit form.
        /// </summary>
        public static readonly Color Named0000002E = HexColorCache.Get("0000002E");

        public static readonly Color Named00000036 = HexColorCache.Get("00000036");
        public static readonly Color Named00000055 = HexColorCache.Get("00000055");
        public static readonly Color Named00000099 = HexColorCache.Get("00000099");
        public static readonly Color Named0056AB = HexColorCache.Get("0056AB");
        public static readonly Color Named0066D5 = HexColorCache.Get("0066D5");
        /// <summary>
        /// Passes the same string as DefaultMapRoute and AudioSettingsHighlightedColor, yet each
        /// field is set on its own.
        /// </summary>
        public static readonly Color Named0069D2 = HexColorCache.Get("0069D2");
        public static readonly Color Named0069D232 = HexColorCache.Get("0069D232");
        public static readonly Color Named0069D24D = HexColorCache.Get("0069D24D");
        public static readonly Color Named007AD6 = HexColorCache.Get("007AD6");
        public static readonly Color Named0096D6 = HexColorCache.Get("0096D6");
        public static readonly Color Named0096D632 = HexColorCache.Get("0096D632");
        public static readonly Color Named0096D699 = HexColorCache.Get("0096D699");
        public static readonly Color Named00A9D6 = HexColorCache.Get("00A9D6");
        public static readonly Color Named000C28 = HexColorCache.Get("000C28");
        public static readonly Color Named00CB96 = HexColorCache.Get("00CB96");
        public static readonly Color Named022C39 = HexColorCache.Get("022C39");
        public static readonly Color Named0269D2 = HexColorCache.Get("0269D2");
        public static readonly Color Named0269D2AA = HexColorCache.Get("0269D2AA");
        public static readonly Color Named0269D235 = HexColorCache.Get("0269D235");
        public static readonly Color Named0296D6 = HexColorCache.Get("0296D6");
        public static readonly Color Named032C39 = HexColorCache.Get("032C39");
        public static readonly Color Named032C3930 = HexColorCache.Get("032C3930");
        public static readonly Color Named03C3E5 = HexColorCache.Get("03C3E5");
        public static readonly Color Named043646 = HexColorCache.Get("043646");
        public static readonly Color Named04364642 = HexColorCache.Get("04364642");
        public static readonly Color Named131217 = HexColorCache.Get("131217");
        public static readonly Color Named141414 = HexColorCache.Get("141414");
        /// <summary>
        /// Some fields pass a two-digit string while their name repeats those digits three times.
        /// The resulting colour depends on how HexColorCache.Get reads short input, so check that
        /// method, not the name, before relying on such a field.
        /// </summary>
        public static readonly Color Named151515 = HexColorCache.Get("15");
        public static readonly Color Named1515151F = HexColorCache.Get("1515151F");
        public static readonly Color Named15151520 = HexColorCache.Get("15151520");
        public static readonly Color Named1515154D = HexColorCache.Get("1515154D");
        public static readonly Color Named1515158A = HexColorCache.Get("1515158A");
        public static readonly Color Named151515CC = HexColorCache.Get("151515CC");
        public static readonly Color Named16AB7B = HexColorCache.Get("16AB7B");
        public static readonly Color Named1D1B3C = HexColorCache.Get("1D1B3C");
        public static readonly Color Named27E0A5 = HexColorCache.Get("27E0A5");
        public static readonly Color Named282828 = HexColorCache.Get("28");
        public static readonly Color Named28E1A5 = HexColorCache.Get("28E1A5");
        public static readonly Color Named28E1A536 = HexColorCache.Get("28E1A536");
        public static readonly Color Named2E3134 = HexColorCache.Get("2E3134");
        public static readonly Color Named2E313433 = HexColorCache.Get("2E313433");
        public static readonly Color Named2E31341F = HexColorCache.Get("2E31341F");
        public static readonly Color Named2E31340C = HexColorCache.Get("2E31340C");
        public static readonly Color Named2E31340A = HexColorCache.Get("2E31340A");
        public static readonly Color Named2E313442 = HexColorCache.Get("2E313442");
        public static readonly Color Named2E313489 = HexColorCache.Get("2E313489");
        public static readonly Color Named2E31348A = HexColorCache.Get("2E31348A");
        public static readonly Color Named2E3134A1 = HexColorCache.Get("2E3134A1");
        public static readonly Color Named2E313A4D = HexColorCache.Get("2E31344D");
        public static readonly Color Named3C404389 = HexColorCache.Get("3C404389");
        public static readonly Color Named424242 = HexColorCache.Get("42");
        public static readonly Color Named505050 = HexColorCache.Get("50");
        public static readonly Color Named575A5C = HexColorCache.Get("575A5C");
        /// <summary>
        /// Named575A5C, Named585A5C and Named585A5D are three separate near-identical colours, so
        /// each must be picked by its exact digits.
        /// </summary>
        public static readonly Color Named585A5C = HexColorCache.Get("585A5C");
        public static readonly Color Named585A5C57 = HexColorCache.Get("585A5C57");
        public static readonly Color Named585A5D = HexColorCache.Get("585A5D");
        public static readonly Color Named646464 = HexColorCache.Get("64");
        public static readonly Color Named64CFFE = HexColorCache.Get("64CFFE");
        public static readonly Color Named6CB7DA = HexColorCache.Get("6CB7DA");
        public static readonly Color Named707070 = HexColorCache.Get("70");
        public static readonly Color Named7A7A7A = HexColorCache.Get("7A");
        public static readonly Color Named828385 = HexColorCache.Get("828385");
        public static readonly Color Named89D2F1 = HexColorCache.Get("89D2F1");
        public static readonly Color Named929292 = HexColorCache.Get("92");
        public static readonly Color Named979797 = HexColorCache.Get("97");
        public static readonly Color Named9797972E = HexColorCache.Get("9797972E");
        public static readonly Color Named99CC00 = HexColorCache.Get("99CC00");
        public static readonly Color Named9DB1B7 = HexColorCache.Get("9DB1B7");
        public static readonly Color NamedABADAE = HexColorCache.Get("ABADAE");
        public static readonly Color NamedAFAFAF = HexColorCache.Get("AF");
        public static readonly Color NamedBDBDBD = HexColorCache.Get("BD");
        public static readonly Color NamedBFBFC0 = HexColorCache.Get("BFBFC0");
        public static readonly Color NamedBFDF17 = HexColorCache.Get("BFDF17");
        public static readonly Color NamedC8C8C8 = HexColorCache.Get("C8");
        public static readonly Color NamedD5D6D6 = HexColorCache.Get("D5D6D6");
        public static readonly Color NamedDCDCDC = HexColorCache.Get("DC");
        public static readonly Color NamedE30093 = HexColorCache.Get("E30093");
        public static readonly Color NamedEBEBEB = HexColorCache.Get("EB");
        public static readonly Color NamedED49B3 = HexColorCache.Get("ED49B3");
        public static readonly Color NamedEE5D95 = HexColorCache.Get("EE5D95");
        public static readonly Color NamedEE5D9530 = HexColorCache.Get("EE5D9530");
        public static readonly Color NamedED379C = HexColorCache.Get("ED379C");
        public static readonly Color NamedF1F1F1 = HexColorCache.Get("F1");
        public static readonly Color NamedF1F5F8 = HexColorCache.Get("F1F5F8");
        public static readonly Color NamedF3F6F9 = HexColorCache.Get("F3F6F9");
        public static readonly Color NamedF5F5F54D = HexColorCache.Get("F5F5F54D");
        public static readonly Color NamedF5F5F5CC = HexColorCache.Get("F5F5F5CC");
        public static readonly Color NamedF7F7F7 = HexColorCache.Get("F7");
        public static readonly Color NamedFF7B05 = HexColorCache.Get("FF7B05");
        public static readonly Color NamedFF7B0535 = HexColorCache.Get("FF7B0535");
        public static readonly Color NamedFF8800 = HexColorCache.Get("FF8800");
        public static readonly Color NamedFF9123 = HexColorCache.Get("FF9123");
        public static readonly Color NamedFFC37F = HexColorCache.Get("FFC37F");
        public static readonly Color NamedFFD600 = HexColorCache.Get("FFD600");
        public static readonly Color NamedFFD60035 = HexColorCache.Get("FFD60035");
        public static readonly Color NamedFFFFFF42 = HexColorCache.Get("FFFFFF42");
        public static readonly Color NamedFFFFFF54 = HexColorCache.Get("FFFFFF54");
        public static readonly Color NamedFFFFFF8A = HexColorCache.Get("FFFFFF8A");
        public static readonly Color NamedFFFFFF99 = HexColorCache.Get("FFFFFF99");
        public static readonly Color NamedFFFFFFB3 = HexColorCache.Get("FFFFFFB3");
        public static readonly Color NamedFFFFFFCC = HexColorCache.Get("FFFFFFCC");

        // The heart-rate zone colours (zone 1 lowest): the values are chosen here, the product's own were not shipped.
        public static readonly Color HRZone1Opaque = HexColorCache.Get("9B9B9B");
        /// <summary>
        /// HRZone1Opaque to HRZone5Opaque pair with HRZone1WidgetBackground to
        /// HRZone5WidgetBackground. Each background passes its zone's six digits plus CC, so
        /// recolouring a zone means editing both strings.
        /// </summary>
        public static readonly Color HRZone2Opaque = HexColorCache.Get("2E8BE8");
        public static readonly Color HRZone3Opaque = HexColorCache.Get("3DB75E");
        public static readonly Color HRZone4Opaque = HexColorCache.Get("F5A623");
        public static readonly Color HRZone5Opaque = HexColorCache.Get("E8344E");
        /// <summary>
        /// The CC pair on every zone background matches the one on HRZoneDefaultWidgetBackground
        /// further down.
        /// </summary>
        public static readonly Color HRZone1WidgetBackground = HexColorCache.Get("9B9B9BCC");
        public static readonly Color HRZone2WidgetBackground = HexColorCache.Get("2E8BE8CC");
        public static readonly Color HRZone3WidgetBackground = HexColorCache.Get("3DB75ECC");
        public static readonly Color HRZone4WidgetBackground = HexColorCache.Get("F5A623CC");
        public static readonly Color HRZone5WidgetBackground = HexColorCache.Get("E8344ECC");
        // Named by their callers in 024's views and heart-rate zone widgets.
        public static readonly Color NamedFFFFFF = HexColorCache.Get("FFFFFF");
        public static readonly Color NamedD7D5D6 = HexColorCache.Get("D7D5D6");
        public static readonly Color Shark80Alpha = HexColorCache.Get("1F2125CC");
        /// <summary>
        /// These use the same strings as NamedFFFFFF and NamedFFFFFF8A: selected text uses the
        /// six-digit white, unselected text the eight-digit form.
        /// </summary>
        public static readonly Color DefaultSelectedTextColor = HexColorCache.Get("FFFFFF");
        public static readonly Color DefaultUnselectedTextColor = HexColorCache.Get("FFFFFF8A");
        /// <summary>
        /// The highlighted and unhighlighted audio colours repeat the DefaultMapRoute and
        /// SliderIncrementColor strings.
        /// </summary>
        public static readonly Color AudioSettingsHighlightedColor = HexColorCache.Get("0069D2");
        public static readonly Color AudioSettingsUnHighlightedColor = HexColorCache.Get("2E3134");
        /// <summary>
        /// HRPredictedLine, HRZoneDividerBackground and HRZoneWidgetBorderColor all start from
        /// FFFFFF and differ only in their trailing pair, 80, 33 and 4D.
        /// </summary>
        public static readonly Color HRPredictedLine = HexColorCache.Get("FFFFFF80");
        /// <summary>
        /// Shares its string with RatingPopupTriangleColor, and HRZoneDefaultHeaderBackground below
        /// takes the same six digits without the trailing pair.
        /// </summary>
        public static readonly Color HRZoneDefaultWidgetBackground = HexColorCache.Get("2E3134CC");
        public static readonly Color HRZoneDefaultHeaderBackground = HexColorCache.Get("2E3134");
        public static readonly Color HRZoneDividerBackground = HexColorCache.Get("FFFFFF33");
        public static readonly Color HRZoneExitButtonColor = HexColorCache.Get("FFFFFF");
        public static readonly Color HRZoneWidgetBorderColor = HexColorCache.Get("FFFFFF4D");
    }
}
