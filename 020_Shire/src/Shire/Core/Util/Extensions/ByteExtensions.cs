/*
 * Compares a byte array with a pattern of the same length in which a null entry matches any byte
 * and a non-null entry must match exactly.
 */
namespace Shire.Core.Util.Extensions
{
    public static class ByteExtensions
    {
        public static bool WildcardSequenceEquals(this byte[] bytes, byte?[] sequence)
        {
            // A null on either side or a length mismatch returns false, so a pattern never matches
            // just a prefix.
            if (bytes == null || sequence == null || bytes.Length != sequence.Length)
            {
                return false;
            }

            for (var i = 0L; i < bytes.Length; ++i)
            {
                var aByte = bytes[i];
                var aComparison = sequence[i];
                // Example: {1,2,3} against {1,null,3} matches, while {1,null,4} fails at index 2.
                if (aComparison != null && aByte != aComparison.Value) { return false; }
            }

            return true;
        }
    }
}
