/*
 * Holds static string arrays, each split into several short fragments; the class has no logic and
 * its constructor does nothing.
 */
namespace Wolf.Core
{
    public class CommonWolfAppSetupConstants
    {
        public CommonWolfAppSetupConstants()
        {
        }

        /// <summary>
        /// readonly fixes only the array reference; callers can still overwrite individual
        /// elements, which would change the value for every later reader.
        /// </summary>
        public static readonly string[] AtlassianUsernameKeys =
        {
            "hghu,",
            "dggf`",
            "b`h.b",
            "tm"
        };

        public static readonly string[] AtlassianPasswordKeys =
        {
            "Hbno",
            "dkvl",
            "fpp1",
            "<"
        };

        public static readonly string[] BrightcoveClientIdKeys =
        {
            "6147770g,883",
            "d/6`63/:011/",
            "3;7b`fgb06;`"
        };

        public static readonly string[] BrightcoveClientSecretKeys =
        {
            "e7m0YBNROPgvdNrse@^t3xOEuBJF",
            "ueaQPl5VcV0nz@Xts{lx{:N@1AFE",
            "JdwqHSm{.r0[dK1[R01Un5T7@ZdH",
            "[E"
        };

        public static readonly string[] BrightcoveAccountIdKeys =
        {
            "2640",
            "1552",
            "1433",
            "5"
        };
    }
}
