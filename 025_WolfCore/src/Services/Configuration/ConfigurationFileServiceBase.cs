/*
 * Maintains one JSON configuration object backed by a file that can sit in three places: an active
 * file in the .activeConfig directory, a disabled copy beside it with .disabled appended, and a
 * stored file located by the subclass. Enabling and disabling move the file between the active and
 * disabled names, and enabling can seed the active file from storage or from DefaultConfig. Every
 * enable or disable path ends by reloading CurrentActiveConfig from the active file, so the
 * in-memory config is null whenever no readable active file exists. Subclasses supply the platform
 * file operations, path joining and storage locations.
 */
using System;
using fenreVio.Logger;
using Newtonsoft.Json;
namespace Wolf.Core.Services.Configuration
{
	public abstract class ConfigurationFileServiceBase<TConfigData>
		: IConfigurationFileService<TConfigData>
		where TConfigData : class
	{
		protected const string StorageDirectoryName = ".wolfConfig";
		protected const string ActiveDirectoryName = ".activeConfig";
		protected const string DisabledFileSuffix = ".disabled";


		protected abstract string LogTag { get; }



		#region ContentConfigurationActivationBase

		protected abstract string MainAppStoragePath { get; }
		protected abstract string ActiveConfigFileName { get; }

		protected string StorageDirectoryPath => CombinePaths(MainAppStoragePath, StorageDirectoryName);
		protected string ActiveDirectoryPath => CombinePaths(MainAppStoragePath, ActiveDirectoryName);
		protected string ActiveConfigFilePath => CombinePaths(ActiveDirectoryPath, ActiveConfigFileName);

		/// <summary>
		/// With an active file name of settings.json, the disabled file is settings.json.disabled
		/// in the same active directory, so toggling is a rename within one directory.
		/// </summary>
		protected string DisabledConfigFileName => ActiveConfigFileName + DisabledFileSuffix;
		protected string DisabledConfigFilePath => CombinePaths(ActiveDirectoryPath, DisabledConfigFileName);

		#region Platform Agnostic Methods For Files

		protected abstract string ReadAllFileContent(string filePath);
		protected abstract void WriteAllFileContent(string filePath, string content);
		protected abstract bool DoesFileExist(string filePath);
		protected abstract bool DoesDirectoryExist(string folderPath);
		protected abstract string CombinePaths(params string[] paths);
		protected abstract void DeleteFile(string filePath);
		protected abstract void DeleteDirectory(string folderPath);
		protected abstract void CreateDirectory(string folderPath);
		protected abstract void CopyFile(string originalPath, string copiedPath);
		protected abstract void MoveFile(string currentPath, string newPath);

		#endregion




		/// <summary>
		/// EnableConfig treats a null or blank result as meaning there is no stored file.
		/// </summary>
		protected abstract string GetStoredConfigFilePathOrDefault(string defaultResult = null);

		#endregion ContentConfigurationActivationBase


		#region IConfigurationFileService<TConfigData>

		public abstract TConfigData DefaultConfig { get; }

		/// <summary>
		/// Set only by RefreshCurrentConfigFromActiveFile.
		/// </summary>
		public TConfigData CurrentActiveConfig { get; private set; }

		/// <summary>
		/// True whenever the disabled file exists, even if an active file exists as well.
		/// </summary>
		public bool IsConfigDisabled => DoesFileExist(DisabledConfigFilePath);

		/// <summary>
		/// The directory is created before enabling so a move, copy or write into it has a target;
		/// enabling from here copies from storage but never writes defaults.
		/// </summary>
		public void PrepareActiveDirectory(bool enableConfig = true)
		{
			if (!DoesDirectoryExist(ActiveDirectoryPath))
			{
				Log.Trace(LogTag, $"Creating new active directory for {GetType().Name} at: {ActiveDirectoryPath}");
				CreateDirectory(ActiveDirectoryPath);
			}

			if (enableConfig)
			{
				EnableConfig(copyFromStorageIfRequired: true, createDefaultsIfFileDoesNotExist: false);
			}
		}

		public void DeleteActiveConfig()
		{
			// Removes both variants but leaves CurrentActiveConfig unchanged until the next
			// refresh.
			DeleteFile(ActiveConfigFilePath);
			DeleteFile(DisabledConfigFilePath);
		}

		public void DisableConfig()
		{
			// When a disabled file is already present nothing is moved; an active file, if also
			// present, stays and is reloaded.
			if (IsConfigDisabled)
			{
				Log.Trace(LogTag, "Disabled config file already exists: " + DisabledConfigFilePath);
				RefreshCurrentConfigFromActiveFile();
			}
			else if (DoesFileExist(ActiveConfigFilePath))
			{
				Log.Trace(LogTag, $"Disabling configuration, moving from {ActiveConfigFilePath} to {DisabledConfigFilePath}.");
				// After the move there is no active file, so the refresh sets CurrentActiveConfig
				// to null.
				MoveFile(ActiveConfigFilePath, DisabledConfigFilePath);
				// Just refresh the current data, since there is no active file.
				RefreshCurrentConfigFromActiveFile();
			}
			else
			{
				Log.Trace(LogTag, $"No active configuration found at: {ActiveConfigFilePath}.");
				// Just refresh the current data, since there is no active file.
				RefreshCurrentConfigFromActiveFile();
			}
		}

		public void EnableConfig(bool copyFromStorageIfRequired = true, bool createDefaultsIfFileDoesNotExist = false)
		{
			// Checked first: if both files exist the active one wins and the disabled copy is
			// deleted; if only the disabled one exists it is renamed back.
			if (IsConfigDisabled)
			{
				if (DoesFileExist(ActiveConfigFilePath))
				{
					Log.Trace(LogTag, "Active and disabled config files already exist. Deleting inactive one...");
					DeleteFile(DisabledConfigFilePath);
					RefreshCurrentConfigFromActiveFile();
				}
				else
				{
					Log.Trace(LogTag, "Enabling existing active config at " + DisabledConfigFilePath + ", moving to " + ActiveConfigFilePath + "...");
					MoveFile(DisabledConfigFilePath, ActiveConfigFilePath);
					RefreshCurrentConfigFromActiveFile();
				}
			}
			else if (DoesFileExist(ActiveConfigFilePath))
			{
				Log.Trace(LogTag, "Active config file already exists at: " + ActiveConfigFilePath);
				RefreshCurrentConfigFromActiveFile();
			}
			else
			{
				// Reached only when neither the active nor the disabled file exists.
				var storedConfigFilePath = GetStoredConfigFilePathOrDefault();
				// Copy errors are logged rather than thrown, so a failed copy leaves no active
				// file and the refresh yields null.
				if (copyFromStorageIfRequired && !string.IsNullOrWhiteSpace(storedConfigFilePath))
				{
					Log.Trace(LogTag, "Stored config file found at: " + storedConfigFilePath + ", copying to active location...");

					try
					{
						CopyFile(storedConfigFilePath, ActiveConfigFilePath);
					}
					catch (Exception ex)
					{
						Log.Error(LogTag, "Error copying stored file at: " + storedConfigFilePath + " to new file: " + ActiveConfigFilePath, ex);
					}

					RefreshCurrentConfigFromActiveFile();
				}
				else if (createDefaultsIfFileDoesNotExist && string.IsNullOrWhiteSpace(storedConfigFilePath))
				{
					// This branch needs a blank stored path, so with copyFromStorageIfRequired
					// false and a stored file present, neither the copy nor the defaults run and
					// the config refreshes to null.
					Log.Trace(LogTag, "No stored config file found at: " + storedConfigFilePath + ", creating default config...");

					string contentToWrite = null;
					try
					{
						// Serializing and writing share one try, so a failure in either is logged
						// and the refresh runs regardless.
						contentToWrite = SerializeContent(DefaultConfig);
						WriteAllFileContent(ActiveConfigFilePath, contentToWrite);
					}
					catch (Exception ex)
					{
						Log.Error(LogTag, string.Format("Error writing default config to new active file at: {0} with default content: {1}", ActiveConfigFilePath, DefaultConfig), ex);
					}

					RefreshCurrentConfigFromActiveFile();
				}
				else
				{
					// Just refresh the current data, since there is no active file.
					RefreshCurrentConfigFromActiveFile();
				}
			}
		}

		/// <summary>
		/// Anything short of a parsed object, whether a missing file, blank or unparsable content,
		/// or an exception, ends with CurrentActiveConfig set to defaultResult, which every caller
		/// here leaves as null.
		/// </summary>
		public void RefreshCurrentConfigFromActiveFile(TConfigData defaultResult = null)
		{
			try
			{
				if (DoesFileExist(ActiveConfigFilePath))
				{
					string activeFileContent = ReadAllFileContent(ActiveConfigFilePath);

					if (TryParseConfigFile(activeFileContent, out TConfigData result))
					{
						CurrentActiveConfig = result;

						Log.Trace(LogTag, "Current " + GetType().Name + " configuration updated: " + (CurrentActiveConfig?.ToString() ?? "<null>"));
						return;
					}
					else
					{
						Log.Error(LogTag, "Could not parse the current config from: " + (ActiveConfigFilePath ?? "<null>"));
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(LogTag, "Error occurred trying to refresh the current config from: " + (ActiveConfigFilePath ?? "<null>"), ex);
			}

			// Fallback if something bad happened.
			CurrentActiveConfig = defaultResult;
		}

		#endregion IConfigurationFileService<TConfigData>

		#region ConfigurationFileServiceBase

		/// <summary>
		/// Fails on blank content, on a null deserialization result such as the JSON literal null,
		/// and on an exception from an overridden DeserializeContent; the base DeserializeContent
		/// catches its own errors and returns null.
		/// </summary>
		protected bool TryParseConfigFile(string fileContent, out TConfigData configData)
		{
			if (string.IsNullOrWhiteSpace(fileContent))
			{
				configData = null;
				return false;
			}

			try
			{
				configData = DeserializeContent(fileContent);
				return configData != null;
			}
			catch (Exception ex)
			{
				Log.Error(LogTag, "Error while parsing configuration file.", ex);
			}

			configData = null;
			return false;
		}

		/// <summary>
		/// errorResult is returned for blank input and on any Json.NET error; TryParseConfigFile
		/// relies on the default null to report failure.
		/// </summary>
		protected virtual TConfigData DeserializeContent(string serialized, TConfigData errorResult = null)
		{
			if (string.IsNullOrWhiteSpace(serialized))
			{
				return errorResult;
			}

			try
			{
				return JsonConvert.DeserializeObject<TConfigData>(serialized);
			}
			catch (Exception ex)
			{
				Log.Error(LogTag, "Could not deserialize config data: " + serialized, ex);
			}

			return errorResult;
		}

		/// <summary>
		/// Within this class it is used only to write DefaultConfig, so overriding it alongside
		/// DeserializeContent keeps the format consistent.
		/// </summary>
		protected virtual string SerializeContent(TConfigData config)
		{
			return JsonConvert.SerializeObject(config);
		}

		#endregion ConfigurationFileServiceBase

		public bool StoredOrActiveConfigFileExists()
		{
			try
			{
				// Any non-null stored path counts; exceptions from the subclass checks are logged
				// and reported as false.
				return DoesFileExist(ActiveConfigFilePath) || GetStoredConfigFilePathOrDefault() != null;
			}
			catch (Exception ex)
			{
				Log.Error(LogTag, $"Error checking {GetType().Name} StoredOrActiveConfigFileExists.", ex);
			}

			return false;
		}
	}
}
