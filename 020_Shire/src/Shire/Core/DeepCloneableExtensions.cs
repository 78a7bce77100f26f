using System.Collections.Generic;
using System.Linq;

namespace Shire.Core
{
    public static class DeepCloneableExtensions
    {
        /// <summary>
        /// A new list holding a deep clone of each item; a null list gives null.
        /// </summary>
        public static List<T> DeepClone<T>(this List<T> list) where T : IDeepCloneable<T>
        {
            return list?.Select(item => item.DeepClone()).ToList();
        }
    }
}
