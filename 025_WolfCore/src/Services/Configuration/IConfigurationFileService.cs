namespace Wolf.Core.Services.Configuration
{
    /// <summary>
    /// TConfigData must be a reference type, so null can be used as the "no default" value in
    /// RefreshCurrentConfigFromActiveFile.
    /// </summary>
    public interface IConfigurationFileService<TConfigData>
        where TConfigData : class
    {
        /// <summary>
        /// Gets the default config.
        /// </summary>
        TConfigData DefaultConfig { get; }

        /// <summary>
        /// Gets the current active config.
        /// </summary>
        TConfigData CurrentActiveConfig { get; }

        /// <summary>
        /// Gets if config is disabled.
        /// </summary>
        bool IsConfigDisabled { get; }

        /// <summary>
        /// Prepares the active directory async.
        /// </summary>
        void PrepareActiveDirectory(bool enableConfig = true);

        /// <summary>
        /// Deletes the active config.
        /// </summary>
        void DeleteActiveConfig();

        /// <summary>
        /// Disable config if admin special build.
        /// </summary>
        void DisableConfig();

        /// <summary>
        /// Enables the config.
        /// </summary>
        void EnableConfig(bool copyFromStorageIfRequired = true, bool createDefaultsIfFileDoesNotExist = false);

        /// <summary>
        /// Refreshes the current config from active file.
        /// </summary>
        /// <param name="defaultResult">Default result.</param>
        void RefreshCurrentConfigFromActiveFile(TConfigData defaultResult = null);

        /// <summary>
        /// Checks if either the active config or the stored config file exists
        /// </summary>
        bool StoredOrActiveConfigFileExists();
    }
}
