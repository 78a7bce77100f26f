using System.Text.RegularExpressions;
using Pelrenia.Core;

namespace Shire.Core.Util.Extensions
{
    public static class ConsoleTypeStringExtensions
    {
        /// <summary>
        /// The machine type in words, as people read it: InclineTrainer gives "Incline Trainer".
        /// </summary>
        public static string ToLegalString(this ConsoleType consoleType)
            => Regex.Replace(consoleType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }
}
