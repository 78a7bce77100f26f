using System.Collections.Generic;
using System.Linq;

namespace Pelrenia.Core.Util
{
    public static class ByteUtils
    {
        /// <summary>
        /// Joins the arrays in order into one.
        /// </summary>
        public static byte[] MergeByteList(this IEnumerable<byte[]> list)
        {
            return list.Where(x => x != null).SelectMany(x => x).ToArray();
        }
    }
}
