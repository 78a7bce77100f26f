namespace Shire.Core.Util.Extensions
{
    public static class JsonCloneExtensions
    {
        /// <summary>
        /// A deep copy through JSON (see <see cref="JsonCloner"/>).
        /// </summary>
        public static T CloneJson<T>(this T source) => JsonCloner.CloneJson(source);
    }
}
