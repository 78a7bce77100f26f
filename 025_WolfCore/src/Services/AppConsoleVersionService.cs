/*
 * Builds one diagnostic line of version information for the app, the device and the connected
 * console. Subclasses must supply the device OS version, and they may add platform-specific
 * entries or replace the app version. The base class joins everything in a fixed order with " | ".
 */
using System;
using System.Collections.Generic;
using Shire.Core.Services;
using Shire.Core.ShireMvx;

namespace Wolf.Core.Services
{
    public abstract class AppConsoleVersionService : IAppConsoleVersionService
    {
        public const string EruVersionKey = "eruVersion";
        public const string LauncherVersionKey = "launcherVersion";

        protected readonly ILocalSettings settings;
        protected readonly IAppVersionService versionService;
        protected readonly ICurrentConsoleService currentConsoleService;
        protected readonly IDeviceInformation deviceInformation;

        protected AppConsoleVersionService(ILocalSettings settings, IAppVersionService versionService,
            ICurrentConsoleService currentConsoleService, IDeviceInformation deviceInformation)
        {
            this.settings = settings;
            this.versionService = versionService;
            this.currentConsoleService = currentConsoleService;
            this.deviceInformation = deviceInformation;
        }

        /// <summary>
        /// The order is app version, platform entries, software number, OS version, then console
        /// firmware. Firmware is added only when a console is present and its firmware string is
        /// not blank. With no platform entries and no console, the result has three parts, such as
        /// "a | b | c".
        /// </summary>
        public string ConcatenateVersions()
        {
            var builder = new List<string> { GetAppVersion() };
            builder.AddRange(GetPlatformSpecificData());
            builder.Add(deviceInformation.SoftwareNumber.ToString());
            builder.Add(GetDeviceOSVersion());
            var eruVersion = currentConsoleService.Console?.ConsoleInfo.FirmwareVersion;
            if (!string.IsNullOrWhiteSpace(eruVersion))
            {
                builder.Add(eruVersion);
            }
            return string.Join(" | ", builder);
        }

        protected abstract string GetDeviceOSVersion();

        protected virtual IEnumerable<string> GetPlatformSpecificData()
        {
            yield break;
        }

        protected virtual string GetAppVersion()
        {
            return versionService.MainAppVersionInfo.FullAppVersion;
        }
    }
}
