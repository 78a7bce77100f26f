/*
 * Holds one settable flag that stays false until assigned.
 */
namespace Wolf.Core.ArbitraryData
{
    public class LockPinSettingsArbitraryData
    {
        public bool AutomaticShowLockPin
        {
            get; set;
        }

        public LockPinSettingsArbitraryData()
        {
        }
    }
}
