using System;
using System.Linq;
using Mindscape.Raygun4Net;
using Shire.Core.Util;

namespace fenreVio.Raygun.Android
{
    /// <summary>
    /// ANR reports carry the main thread's Java stack as their trace, which differs in line numbers and thread ids
    /// from one report to the next; they are grouped by the first frame of that stack instead.
    /// </summary>
    public static class fenreVioAnrErrorUtil
    {
        private const string GroupingKeyPrefix = "ANR:";

        public static void AnrErrorGroupingKey(object sender, RaygunCustomGroupingKeyEventArgs e)
        {
            if (!(e?.Exception is fenreVioAnrError anrError))
                return;

            var firstFrame = (anrError.StackTrace ?? string.Empty)
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Trim())
                .FirstOrDefault(line => line.StartsWith("at ", StringComparison.Ordinal));

            e.CustomGroupingKey = GroupingKeyPrefix + (firstFrame ?? anrError.Message);
        }
    }
}
