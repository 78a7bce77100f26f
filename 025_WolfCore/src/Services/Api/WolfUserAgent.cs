/*
 * Builds the HTTP user agent string from hardware details, the app version and a software number,
 * recomputed on every read of Value.
 */
using fenreVio.Api;
using static fenreVio.Api.DataObjects.User;
using System;
using Shire.Core.Util.Hardware;
using Plugin.DeviceInfo;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using MvvmCross.Platform;

namespace Wolf.Core.Services.Api
{
    public class WolfUserAgent : UserAgent
    {
        readonly IHardwareInfo hardwareInfo;

        public WolfUserAgent(IHardwareInfo hardwareInfo)
        {
            this.hardwareInfo = hardwareInfo;
        }

        /// <summary>
        /// Shape: base Shire token, " (Manufacturer Model; OS) ", "Wolf/version", then " (Software
        /// Number N)".
        /// </summary>
        public override string Value => UserAgent.Shire + " (" + Device + ") " + Wolf + " (" + SoftwareNumber + ")";

        string Device
        {
            get
            {
                // Only Android gets a prefix; for example OperatingSystem "12" becomes "Android
                // 12", while other platforms use OperatingSystem unchanged.
                var operatingSystem = hardwareInfo.IsAndroid ? "Android " + hardwareInfo.OperatingSystem : hardwareInfo.OperatingSystem;

                 var device = hardwareInfo.Manufacturer + " " + hardwareInfo.Model + "; " + operatingSystem;

                 return device;
            }
        }

        string Wolf
        {
            get
            {
                string appVersion = "Unknown";
                // Resolved from the Mvx container on each read; if no IAppVersionService is
                // registered the version reads "Unknown".
                if (Mvx.TryResolve<IAppVersionService>(out var appVersionService))
                {
                    appVersion = appVersionService.MainAppVersionInfo.FullAppVersion;
                }

                return "Wolf/" + appVersion;
            }
        }

        string SoftwareNumber
        {
            get
            {
                string softwareNumber = "Unknown";
                if (Mvx.TryResolve<IDeviceInformation>(out var deviceInformation))
                {
                    // Interpolation turns a null SoftwareNumber into an empty string, giving
                    // "Software Number " rather than "Unknown".
                    softwareNumber = $"{deviceInformation.SoftwareNumber}";
                }

                return "Software Number " + softwareNumber;
            }
        }
    }
}
