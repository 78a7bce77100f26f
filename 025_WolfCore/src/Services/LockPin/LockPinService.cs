/*
 * Decides whether the lock-PIN feature applies and stores the PIN. The feature is on only when its
 * feature flag is enabled and the physical console is a belt-based machine; this is worked out
 * again on each read. A PIN counts as configured only when the stored value is exactly four
 * non-whitespace-only characters.
 */
using Pelrenia.Core;
using Wolf.Core.Util;
using Pelrenia.Core.Util;
using Shire.Core.Services;

namespace Wolf.Core.Services.LockPin
{
    public class LockPinService : ILockPinService
    {
	    private readonly IPersistentLockPinSettings persistentLockPinSettings;
	    private readonly IFeatureFlagManager featureFlagManager;
	    private readonly ICurrentConsoleService currentConsoleService;

	    public bool IsLockPinEnabled => CheckIsLockPinEnabled();

	    /// <summary>
	    /// For example, "1234" passes, while "123" and "12345" fail. The characters are not checked
	    /// to be digits.
	    /// </summary>
	    public bool IsLockPinNumberConfigured =>
		    !string.IsNullOrWhiteSpace(persistentLockPinSettings.LockPinNumber) &&
		    persistentLockPinSettings.LockPinNumber.Length == 4;

	    public LockPinService(IPersistentLockPinSettings persistentLockPinSettings,
		                      IFeatureFlagManager featureFlagManager, ICurrentConsoleService currentConsoleService)
	    {
		    this.persistentLockPinSettings = persistentLockPinSettings;
		    this.featureFlagManager = featureFlagManager;
		    this.currentConsoleService = currentConsoleService;
	    }

	    public string GetLockPinNumber()
	    {
		    return persistentLockPinSettings.LockPinNumber;
	    }

	    public void SaveLockPinNumber(string lockPinNumber)
	    {
		    // The value is stored as given. IsLockPinNumberConfigured is what tells callers
		    // whether it is usable.
		    persistentLockPinSettings.LockPinNumber = lockPinNumber;
	    }

	    private bool CheckIsLockPinEnabled()
	    {
		    // A missing feature-flag manager counts as disabled. False is passed as the default
		    // for the flag.
		    bool isFeatureFlagEnabled = featureFlagManager != null &&
		                                featureFlagManager.IsFeatureEnabled(FeatureFlags.LockPinEnabled, false);

		    if (isFeatureFlagEnabled == false)
		    {
			    return false;
		    }

		    var consoleInfo = currentConsoleService.PhysicalConsole?.ConsoleInfo;

		    // A missing physical console or its info disables the feature, just like a machine
		    // that is not belt-based.
		    if (consoleInfo == null || consoleInfo.MachineType.IsBeltBasedMachine() == false)
		    {
			    return false;
		    }

		    return true;
	    }
    }
}
