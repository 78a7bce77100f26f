namespace Wolf.Core.Services.LockPin
{
    /// <summary>
    /// Service to manage aspects of the LockPin feature.
    /// </summary>
    public interface ILockPinService
    {
        /// <summary>
        /// Gets whether or not the LockPin feature is enabled.
        /// </summary>
        bool IsLockPinEnabled { get; }

        /// <summary>
        /// Gets whether or not a LockPin number has been configured.
        /// </summary>
        bool IsLockPinNumberConfigured { get; }

        /// <summary>
        /// Gets the configured LockPin number.
        /// </summary>
        string GetLockPinNumber();

        /// <summary>
        /// Saves the given number as the LockPin PIN number.
        /// </summary>
        /// <param name="lockPinNumber">LockPin number to save.</param>
        void SaveLockPinNumber(string lockPinNumber);
    }
}
