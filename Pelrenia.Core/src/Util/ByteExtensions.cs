namespace Pelrenia.Core.Util
{
    public static class ByteExtensions
    {
        /// <summary>
        /// True when the bytes match the sequence, a null in the sequence matching any byte.
        /// </summary>
        public static bool WildcardSequenceEquals(this byte[] bytes, params byte?[] sequence)
        {
            if (bytes == null || sequence == null || bytes.Length != sequence.Length)
            {
                return false;
            }

            for (var i = 0; i < bytes.Length; ++i)
            {
                var comparison = sequence[i];
                if (comparison != null && bytes[i] != comparison.Value) { return false; }
            }

            return true;
        }

        /// <summary>
        /// True for a non-empty array.
        /// </summary>
        public static bool IsValid(this byte[] bytes) => bytes != null && bytes.Length > 0;
    }
}
