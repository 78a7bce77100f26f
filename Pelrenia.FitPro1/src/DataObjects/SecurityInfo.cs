/*
 * Result of a security check: the returned key byte and the unlock flag.
 */
namespace Pelrenia.FitPro1.DataObjects
{
    public class SecurityInfo
    {
        public int UnlockedKey { get; set; }
        public bool IsUnlocked { get; set; }
    }
}
