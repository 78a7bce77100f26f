/*
 * Converts the nested States enum into two-letter postal abbreviations; the enum lists US states
 * together with DC, several territories and freely associated states. Each member has its own
 * private constant, and GetStateCode picks one through a switch. Adding a member needs both a
 * constant and a case, otherwise the default branch answers "AL". Because the enum has no explicit
 * values, Alabama is 0, which is also the value of an unset States field, so both an unset field
 * and an out-of-range cast yield the Alabama code.
 */
namespace Shire.Core.Api.CyberSource
{
    public static class StateExtensions
    {
        /// <summary>
        /// Each constant pairs with the enum member of the same stem, and its value is what
        /// GetStateCode returns for that member.
        /// </summary>
        private const string AlabamaStateCode = "AL";
        private const string AlaskaStateCode = "AK";
        /// <summary>
        /// American Samoa, Guam, the Northern Mariana Islands, Puerto Rico and the Virgin Islands
        /// are territories, yet they get codes here like any state.
        /// </summary>
        private const string AmercianSamoaStateCode = "AS";
        private const string ArizonaStateCode = "AZ";
        private const string ArkansasStateCode = "AR";
        private const string CaliforniaStateCode = "CA";
        private const string ColoradoStateCode = "CO";
        private const string ConneticutStateCode = "CT";
        private const string DelawareStateCode = "DE";
        /// <summary>
        /// DC is a district, not a state, but it has a member and a constant like any state.
        /// </summary>
        private const string DistrictOfColumbiaStateCode = "DC";
        /// <summary>
        /// FM, MH and PW are codes for freely associated states, not US states, and GetStateCode
        /// treats them no differently.
        /// </summary>
        private const string FederatedStatesOfMicronesiaStateCode = "FM";
        private const string FloridaStateCode = "FL";
        private const string GeorgiaStateCode = "GA";
        private const string GuamStateCode = "GU";
        private const string HawaiiStateCode = "HI";
        private const string IdahoStateCode = "ID";
        private const string IllinoisStateCode = "IL";
        private const string IndianaStateCode = "IN";
        private const string IowaStateCode = "IA";
        private const string KansasStateCode = "KS";
        private const string KentuckyStateCode = "KY";
        private const string LouisianaStateCode = "LA";
        /// <summary>
        /// Nine members begin with M, so the codes cannot come from the first letter alone: Maine
        /// ME, Marshall Islands MH, Maryland MD, Massachusetts MA, Michigan MI, Minnesota MN,
        /// Mississippi MS, Missouri MO, Montana MT.
        /// </summary>
        private const string MaineStateCode = "ME";
        private const string MarshallIslandsStateCode = "MH";
        private const string MarylandStateCode = "MD";
        private const string MassachusettsStateCode = "MA";
        private const string MichiganStateCode = "MI";
        private const string MinnesotaStateCode = "MN";
        private const string MississippiStateCode = "MS";
        private const string MissouriStateCode = "MO";
        private const string MontanaStateCode = "MT";
        private const string NebraskaStateCode = "NE";
        private const string NevadaStateCode = "NV";
        private const string NewHampshireStateCode = "NH";
        private const string NewJerseyStateCode = "NJ";
        private const string NewMexicoStateCode = "NM";
        private const string NewYorkStateCode = "NY";
        private const string NorthCarolinaStateCode = "NC";
        private const string NorthDakotaStateCode ="ND";
        /// <summary>
        /// The Northern Mariana Islands use MP, a code not built from the name's initials.
        /// </summary>
        private const string NorthernMarianaIslandsStateCode = "MP";
        private const string OhioStateCode = "OH";
        private const string OklahomaStateCode = "OK";
        private const string OregonStateCode = "OR";
        private const string PalauStateCode = "PW";
        private const string PennsylvaniaStateCode = "PA";
        private const string PuertoRicoStateCode = "PR";
        private const string RhodeIslandStateCode = "RI";
        private const string SouthCarolinaStateCode = "SC";
        private const string SouthDakotaStateCode = "SD";
        private const string TennesseeStateCode = "TN";
        private const string TexasStateCode = "TX";
        private const string UtahStateCode = "UT";
        private const string VermontStateCode = "VT";
        /// <summary>
        /// VI belongs to VirginIslands and VA to Virginia; both are plain strings, so swapping the
        /// two would still compile.
        /// </summary>
        private const string VirginIslandsStateCode = "VI";
        private const string VirginiaStateCode = "VA";
        private const string WashingtonStateCode = "WA";
        private const string WestVirginiaStateCode = "WV";
        private const string WisconsinStateCode = "WI";
        private const string WyomingStateCode = "WY";

        /// <summary>
        /// Maps a member to its constant through a switch with one case per member; for example,
        /// States.Texas gives "TX" and States.NorthernMarianaIslands gives "MP". It never returns
        /// null.
        /// </summary>
        public static string GetStateCode(this States state)
        {
            // Cases follow enum order, and each returns directly, so reordering them changes
            // nothing.
            switch (state)
            {
                // Alabama has its own case even though the default branch returns the same code,
                // so its result does not depend on the fallback.
                case States.Alabama:
                    return AlabamaStateCode;
                case States.Alaska:
                    return AlaskaStateCode;
                case States.AmercianSamoa:
                    return AmercianSamoaStateCode;
                case States.Arizona:
                    return ArizonaStateCode;
                case States.Arkansas:
                    return ArkansasStateCode;
                case States.California:
                    return CaliforniaStateCode;
                case States.Colorado:
                    return ColoradoStateCode;
                case States.Conneticut:
                    return ConneticutStateCode;
                case States.Delaware:
                    return DelawareStateCode;
                case States.DistrictOfColumbia:
                    return DistrictOfColumbiaStateCode;
                case States.FederatedStatesOfMicronesia:
                    return FederatedStatesOfMicronesiaStateCode;
                case States.Florida:
                    return FloridaStateCode;
                case States.Georgia:
                    return GeorgiaStateCode;
                case States.Guam:
                    return GuamStateCode;
                case States.Hawaii:
                    return HawaiiStateCode;
                case States.Idaho:
                    return IdahoStateCode;
                case States.Illinois:
                    return IllinoisStateCode;
                case States.Indiana:
                    return IndianaStateCode;
                case States.Iowa:
                    return IowaStateCode;
                case States.Kansas:
                    return KansasStateCode;
                case States.Kentucky:
                    return KentuckyStateCode;
                case States.Louisiana:
                    return LouisianaStateCode;
                case States.Maine:
                    return MaineStateCode;
                case States.MarshallIslands:
                    return MarshallIslandsStateCode;
                case States.Maryland:
                    return MarylandStateCode;
                case States.Massachusetts:
                    return MassachusettsStateCode;
                case States.Michigan:
                    return MichiganStateCode;
                case States.Minnesota:
                    return MinnesotaStateCode;
                case States.Mississippi:
                    return MississippiStateCode;
                case States.Missouri:
                    return MissouriStateCode;
                case States.Montana:
                    return MontanaStateCode;
                case States.Nebraska:
                    return NebraskaStateCode;
                case States.Nevada:
                    return NevadaStateCode;
                case States.NewHampshire:
                    return NewHampshireStateCode;
                case States.NewJersey:
                    return NewJerseyStateCode;
                case States.NewMexico:
                    return NewMexicoStateCode;
                case States.NewYork:
                    return NewYorkStateCode;
                case States.NorthCarolina:
                    return NorthCarolinaStateCode;
                case States.NorthDakota:
                    return NorthDakotaStateCode;
                case States.NorthernMarianaIslands:
                    return NorthernMarianaIslandsStateCode;
                case States.Ohio:
                    return OhioStateCode;
                case States.Oklahoma:
                    return OklahomaStateCode;
                case States.Oregon:
                    return OregonStateCode;
                case States.Palau:
                    return PalauStateCode;
                case States.Pennsylvania:
                    return PennsylvaniaStateCode;
                case States.PuertoRico:
                    return PuertoRicoStateCode;
                case States.RhodeIsland:
                    return RhodeIslandStateCode;
                case States.SouthCarolina:
                    return SouthCarolinaStateCode;
                case States.SouthDakota:
                    return SouthDakotaStateCode;
                case States.Tennessee:
                    return TennesseeStateCode;
                case States.Texas:
                    return TexasStateCode;
                case States.Utah:
                    return UtahStateCode;
                case States.Vermont:
                    return VermontStateCode;
                case States.VirginIslands:
                    return VirginIslandsStateCode;
                case States.Virginia:
                    return VirginiaStateCode;
                case States.Washington:
                    return WashingtonStateCode;
                case States.WestVirginia:
                    return WestVirginiaStateCode;
                case States.Wisconsin:
                    return WisconsinStateCode;
                case States.Wyoming:
                    return WyomingStateCode;
                // Any value with no case, such as (States)100 or a newly added member without a
                // case, falls back to "AL", which cannot be told apart from a genuine Alabama
                // result.
                default:
                    return AlabamaStateCode;
            }
        }

        /// <summary>
        /// Members take implicit values counted from 0 in declaration order, so Alabama is 0,
        /// Alaska 1 and AmercianSamoa 2; inserting a member shifts every later value, which matters
        /// wherever the integer form is stored or sent.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// Alabama is 0, the default for any States field or parameter left unset, so unset
            /// data maps to "AL" through its own case.
            /// </summary>
            Alabama,
            Alaska,
            AmercianSamoa,
            Arizona,
            Arkansas,
            California,
            Colorado,
            Conneticut,
            Delaware,
            DistrictOfColumbia,
            FederatedStatesOfMicronesia,
            Florida,
            Georgia,
            Guam,
            Hawaii,
            Idaho,
            Illinois,
            Indiana,
            Iowa,
            Kansas,
            Kentucky,
            Louisiana,
            Maine,
            MarshallIslands,
            Maryland,
            Massachusetts,
            Michigan,
            Minnesota,
            Mississippi,
            Missouri,
            Montana,
            Nebraska,
            Nevada,
            NewHampshire,
            NewJersey,
            NewMexico,
            NewYork,
            NorthCarolina,
            NorthDakota,
            NorthernMarianaIslands,
            Ohio,
            Oklahoma,
            Oregon,
            Palau,
            Pennsylvania,
            PuertoRico,
            RhodeIsland,
            SouthCarolina,
            SouthDakota,
            Tennessee,
            Texas,
            Utah,
            /// <summary>
            /// VirginIslands is 53 and Virginia is 54, while their codes VI and VA sort the other
            /// way.
            /// </summary>
            Vermont,
            VirginIslands,
            Virginia,
            Washington,
            WestVirginia,
            Wisconsin,
            /// <summary>
            /// Wyoming is the last member with value 58, so any integer above 58 cast to States
            /// reaches the default branch.
            /// </summary>
            Wyoming
        }
    }
}
