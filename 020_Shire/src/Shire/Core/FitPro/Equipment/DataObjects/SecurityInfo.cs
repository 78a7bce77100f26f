namespace Shire.Core.FitPro.Equipment.DataObjects
{
    public class SecurityInfo
    {
        public int UnlockedKey { get; set; }
        public bool IsUnlocked { get; set; }
    }
}
