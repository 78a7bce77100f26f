/*
 * Decides which console type and software number the app presents, and switches the app over to a
 * non-connected mock console. Both getters follow the same order. A headless bike vault with an
 * active attached console uses that console. A built-in device keeps the default. The Live screen
 * accepts only treadmill or bike types. Otherwise the hybrid override replaces the default when it
 * is set. ChangeNonConnectedModality screens a requested switch and reports refusal, a possible
 * hybrid override or a needed disconnect through the exception types.
 * ContinueAndConnectToMockConsole then connects the mock device and clears HybridConsoleOverride,
 * which all these paths read.
 */
using Shire.Core.Extensions;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.FitPro.Connection;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Util;
using Wolf.Core.Util.Dashboard;
using Shire.Core.Services;
using Wolf.Core.ViewModels.Live;
using Shire.Core.Ble.Connection.Mocks;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Thrown when a workout is starting or the requested type is already the current one.
    /// </summary>
    public class NotChangingModalityException : Exception
    {
        public NotChangingModalityException() : base()
        {
        }
    }

    /// <summary>
    /// Thrown when the mock connection produced no device, or a device other than the BLE service's
    /// current one.
    /// </summary>
    public class ModalityChangeErroredException : Exception
    {
        public ModalityChangeErroredException() : base()
        {
        }
    }

    /// <summary>
    /// Carries the requested type so the caller can retry after the user agrees to disconnect.
    /// </summary>
    public class MustDisconnectCurrentDeviceException : Exception
    {
        public MockType DesiredConsoleType { get; }
        public MustDisconnectCurrentDeviceException(MockType desiredConsoleType) : base()
        {
            DesiredConsoleType = desiredConsoleType;
        }
    }

    /// <summary>
    /// Thrown when the current hybrid machine can act as the requested treadmill or bike. It
    /// carries that type for the caller.
    /// </summary>
    public class OverrideModalityChangeException : Exception
    {
        public MockType OverrideType { get; }
        public OverrideModalityChangeException(MockType overrideType) : base()
        {
            OverrideType = overrideType;
        }
    }

    public class ModalityChangeService : IModalityChangeService
    {
        private const string LogTag = nameof(ModalityChangeService);

        private readonly IStartWorkoutService startWorkoutService;
        private readonly IDialogPresenter dialogPresenter;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IBleConsoleService bleConsoleService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IDeviceInformation deviceInformation;

        /// <summary>
        /// Caches the Live-screen software number per default value and hybrid override so the
        /// equipment lookup runs only once for each combination; entries are never cleared.
        /// </summary>
        private Dictionary<string, string> overriddenSoftwareNumbersForLive;

        /// <summary>
        /// Chooses which console a hybrid machine presents as. A successful mock connection resets
        /// it to null.
        /// </summary>
        public IFitnessConsole HybridConsoleOverride { get; set; }
        /// <summary>
        /// Returns the override's part number as text, or null when the current console is not
        /// hybrid or no override is set.
        /// </summary>
        public string HybridSoftwareNumberOverride 
        { 
            get 
            { 
                if (!ShouldOverrideConsole)
                {
                    return null;
                }
                return HybridConsoleOverride?.ConsoleInfo?.PartNumber.ToString();
            } 
        }
        public string HybridConsoleTypeOverride 
        { 
            get 
            { 
                if (!ShouldOverrideConsole)
                {
                    return null;
                }
                return HybridConsoleOverride?.ConsoleInfo?.MachineType.ToString(); 
            } 
        }

        /// <summary>
        /// Both override getters return null unless this is true.
        /// </summary>
        private bool ShouldOverrideConsole
        {
            get
            {
                return currentConsoleService.Console?.IsHybridMachine() == true
                    && HybridConsoleOverride != null;
            }
        }

        /// <summary>
        /// A case-insensitive substring test: "Treadmill" and "spin bike" pass, while "elliptical",
        /// null and whitespace fail.
        /// </summary>
        private bool IsConsoleTypeCompatibleWithLive(string type)
        {
            return !type.IsNullOrWhitespace() && (type.ToLower().Contains("treadmill") || type.ToLower().Contains("bike"));
        }

        // Overridden value could actually be the same as defaultValue
        public string GetOverrideConsoleType(string defaultValue)
        {
            // We want the Headless Bike Vault to have an attached console which it can treat as "the bike"
            if (deviceInformation?.IsHeadlessBikeVault == true && currentConsoleService?.AttachedConsole != null && currentConsoleService?.IsAttachedConsoleActive == true)
            {
                // A vault's attached console takes precedence over every other rule here,
                // including the built-in check below.
                Log.Trace(LogTag, "Headless Bike Vault has an attached console override");
                return currentConsoleService?.AttachedConsole.ConsoleInfo.MachineType.ToString();
            }

            // Embedded devices return the default unchanged, even when a hybrid override is set.
            if (deviceInformation?.IsBuiltIn == true)
            {
                Log.Trace(LogTag, "Not overriding console type, we're on an embedded.");
                return defaultValue;   
            }


            // The Live screen uses its own rules, which return a treadmill or bike type unless the
            // default is one already.
            if (dialogPresenter?.CurrentMainViewModel is LiveScheduleViewModel)
            {
                Log.Trace(LogTag, "On Live screen.");
                return GetOverrideConsoleTypeForLive(defaultValue);
            }

            // Off the Live screen the hybrid type replaces the default only when it is non-blank.
            var overridden = !HybridConsoleTypeOverride.IsNullOrWhitespace()
                ? HybridConsoleTypeOverride
                : defaultValue;

            Log.Trace(LogTag, "Not on Live screen. Default console type: " + defaultValue + ", overriden console type: " + overridden);
            return overridden;

        }

        /// <summary>
        /// With no override, an incompatible default becomes "treadmill". A compatible override
        /// wins, and otherwise the default is kept if compatible. For example, override "rower"
        /// with default "bike" gives "bike", and override "rower" with default "elliptical" gives
        /// "treadmill".
        /// </summary>
        private string GetOverrideConsoleTypeForLive(string defaultValue)
        {
            var overridden = "";
            if (HybridConsoleTypeOverride.IsNullOrWhitespace())
            {
                overridden = IsConsoleTypeCompatibleWithLive(defaultValue) ? defaultValue : "treadmill";

                Log.Trace(LogTag, "Default console type: " + defaultValue + ", overriden console type for live: " + overridden);
                
                return overridden;
            }

            var hybridOverride = HybridConsoleTypeOverride;
            if (IsConsoleTypeCompatibleWithLive(hybridOverride))
            {
                Log.Trace(LogTag, "Overriden hybrid console type " + defaultValue + " is compatible with live, no need to override");
                return hybridOverride;
            }

            overridden = IsConsoleTypeCompatibleWithLive(defaultValue) ? defaultValue : "treadmill";

            Log.Trace(LogTag, "Overriden hybrid console type " + defaultValue + " is compatible with live, no need to override");

            return overridden;
        }

        /// <summary>
        /// Follows the same precedence as GetOverrideConsoleType, but the Live-screen result is
        /// cached per default value and hybrid override.
        /// </summary>
        public async Task<string> GetOverrideSoftwareNumber(string defaultValue)
        {
            // The empty initial value is never returned, because every path assigns it first.
            var overridden = "";

            // We want the Headless Bike Vault to have an attached console which it can treat as "the bike"
            if (deviceInformation?.IsHeadlessBikeVault == true && currentConsoleService?.AttachedConsole != null && currentConsoleService?.IsAttachedConsoleActive == true)
            {
                Log.Trace(LogTag, "Overriding software number for Vault-attached Headless Bike");
                return currentConsoleService.AttachedConsole.ConsoleInfo.PartNumber.ToString();
            }

            if (deviceInformation?.IsBuiltIn == true)
            {
                Log.Trace(LogTag, "Not overriding software number, we're on an embedded.");
                return defaultValue;   
            }

            // Off the Live screen the hybrid part number replaces the default when it is
            // non-blank, mirroring GetOverrideConsoleType.
            if (!(dialogPresenter?.CurrentMainViewModel is LiveScheduleViewModel))
            {
                overridden = !HybridSoftwareNumberOverride.IsNullOrWhitespace()
                    ? HybridSoftwareNumberOverride
                    : defaultValue;

                Log.Trace(LogTag, "Not on Live screen, using " + overridden + " software number.");
                return overridden;
            }

            // Null overrides concatenate as empty, so default "1234" with no override gives the
            // key "1234||". Changing either override produces a new key and a fresh lookup.
            var cacheKey = defaultValue + "|" + HybridConsoleTypeOverride + "|" + HybridSoftwareNumberOverride;
            if (!overriddenSoftwareNumbersForLive.ContainsKey(cacheKey))
            {
                Log.Trace(LogTag, "overriddenSoftwareNumbersForLive does not contain a value for " + defaultValue + " (we haven't checked it yet). Fetching equipment info now.");
                overriddenSoftwareNumbersForLive[cacheKey] = await GetOverrideSoftwareNumberForLive(defaultValue);
            }
            // Reads the stored value whether it was just fetched or cached earlier.
            var overridden_default = overriddenSoftwareNumbersForLive[cacheKey];
            Log.Trace(LogTag, "On live screen, returning " + overridden_default + " for software number " + defaultValue + ".");
            
            return overridden_default;
        }

        /// <summary>
        /// Maps a software number to one that suits the Live screen. The equipment type is looked
        /// up through the API, and 424110 is returned when that type is neither treadmill nor bike.
        /// </summary>
        private async Task<string> GetOverrideSoftwareNumberForLive(string defaultValue)
        {
            var resultType = "";

            // A default that is not an integer is returned unchanged, and no lookup is made.
            if (int.TryParse(defaultValue, out int defaultValueInt))
            {
                // Mind console exception

                if (defaultValueInt == 433918)
                {
                    Log.Trace(LogTag, "software number is 433918 (mind console). Returning NonConnectedTreadmill software number.");
                    return 424110.ToString();
                }

                var consoleSpecs = (ConsoleSpecs)null;
                try
                {
                    // A failed request leaves consoleSpecs null, so the type falls back to the
                    // current console's type.
                    consoleSpecs = await ConsoleSpecs.GetConsole(fenrevioApi, defaultValueInt, false);
                }
                catch (Exception e)
                {
                    Log.Trace(LogTag, "Software number API request failed.", e);
                }
                

                // With ConsoleType.Unknown passed as the fallback, resultType can still end up as
                // a type that is neither treadmill nor bike, which leads to 424110 below.
                resultType = consoleSpecs?.EquipmentType
                    ?? currentConsoleService?.GetCurrentConsoleType(ConsoleType.Unknown).ToString();
                Log.Trace(LogTag, "Software number API request gives an equipment type of " + resultType + ".");
            }
            else
            {
                Log.Trace(LogTag, "Couldn't parse software number " + defaultValue + ".");
                return defaultValue;
            }


            var overridden = "";
            
            // With no override the default is kept only if its looked-up type passes the Live
            // check.
            if (HybridConsoleTypeOverride.IsNullOrWhitespace())
            {
                overridden = IsConsoleTypeCompatibleWithLive(resultType) ? defaultValue : 424110.ToString();
                Log.Trace(LogTag, "On Live screen, no hybrid override. Using software number " + overridden + ".");
                return overridden;
            }

            // The hybrid part number is used only when the override type passes the Live check and
            // that number is non-blank.
            if (IsConsoleTypeCompatibleWithLive(HybridConsoleTypeOverride) && !HybridSoftwareNumberOverride.IsNullOrWhitespace())
            {
                Log.Trace(LogTag, "On Live screen with a compatible hybrid override. Using software number " + HybridSoftwareNumberOverride + ".");
                return HybridSoftwareNumberOverride;
            }

            // Otherwise the same rule as the no-override case applies.
            overridden = IsConsoleTypeCompatibleWithLive(resultType) ? defaultValue : 424110.ToString();
            
            Log.Trace(LogTag, "On Live screen with no hybrid override. Using software number " + overridden + " for default value " + defaultValue + ".");

            return overridden;
        }

        public ModalityChangeService(IStartWorkoutService startWorkoutService,
                                     ICurrentConsoleService currentConsoleService,                                     
                                     IDialogPresenter dialogPresenter,
                                     IFenrevioApiService fenrevioApi,
                                     IDeviceInformation deviceInformation,
                                     IBleConsoleService bleConsoleService = null)
        {
            this.startWorkoutService = startWorkoutService;
            this.dialogPresenter = dialogPresenter;
            this.fenrevioApi = fenrevioApi;
            this.bleConsoleService = bleConsoleService;
            this.currentConsoleService = currentConsoleService;
            this.deviceInformation = deviceInformation;

            // Created empty here and only ever added to, never cleared.
            overriddenSoftwareNumbersForLive = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the mock type for an integer "softwareNumber" entry. A missing or non-integer
        /// entry is logged and raises ArgumentException.
        /// </summary>
        public MockType GetMockTypeFromWebviewParams(IDictionary<string, string> parameters)
        {
            if (parameters.TryGetValue("softwareNumber", out string softwareNumber) && int.TryParse(softwareNumber, out int softwareNumberInt))
            {
                return DashboardNonConnectedUtils.ConvertSoftwareNumberTypeToMockType(softwareNumberInt);
            }
            else
            {
                Log.Trace(LogTag, $"WebviewDoConsoleTypeSwitch: Invalid parameter input: {parameters}");
                throw new ArgumentException($"WebviewDoConsoleTypeSwitch: Invalid parameter input: {parameters}");
            }
        }


        /// <summary>
        /// The checks run in order. Refusal comes first, then the hybrid-override case, then the
        /// disconnect prompt, and only if all pass does the connection go ahead.
        /// </summary>
        public async Task<MockType> ChangeNonConnectedModality(MockType desiredConsoleType)
        {
            if (startWorkoutService.StartingWorkout || CurrentConsoleIs(desiredConsoleType))
            {
                throw new NotChangingModalityException();
            }
            else if (CurrentDeviceIsCompatibleWith(desiredConsoleType))
            {
                throw new OverrideModalityChangeException(desiredConsoleType);
            }
            else if (ShouldPromptUserForDisconnect())
            {
                throw new MustDisconnectCurrentDeviceException(desiredConsoleType);
            }

            return await ContinueAndConnectToMockConsole(desiredConsoleType);
        }

        // Linter keeps suggesting that we remove yield from this method,
        // but "return await" is the correct course of action in this scenario.
#pragma warning disable RCS1130
        public async Task<MockType> ContinueAndConnectToMockConsole(MockType desiredConsoleType, bool disconnectImmediate = false)
        {
            // After connecting, the device must be the BLE service's current device for the change
            // to count as done.
            var device = await PerformConnectToMockConsole(desiredConsoleType, disconnectImmediate);

            // With a BLE service present, a null device, a missing console or a different current
            // device all fail.
            if (bleConsoleService != null)
            {
                if (device == null || (bleConsoleService?.Console == null || bleConsoleService?.CurrentDevice != device))
                {
                    throw new ModalityChangeErroredException();
                }
            }
            else if (device == null)
            {
                throw new ModalityChangeErroredException();
            }

            // Without a BLE service, bleConsoleService?.Console is null, so this check throws on
            // every device except a headless bike vault.
            if ((bleConsoleService?.Console == null || bleConsoleService?.CurrentDevice != device) && !deviceInformation.IsHeadlessBikeVault)
            {
                throw new ModalityChangeErroredException();
            }

            // Once connected to a mock device, any hybrid override no longer applies.
            HybridConsoleOverride = null;
            return device.Type;
        }
#pragma warning restore RCS1130

        /// <summary>
        /// Disconnects BLE, builds the mock device for the requested type and connects to it. On a
        /// vault it only builds the device.
        /// </summary>
        private async Task<NonConnectedMockDevice> PerformConnectToMockConsole(MockType consoleType, bool disconnectImmediate = false)
        {
            // Headless Bike Vault can emulate a Bike with an attached console
            if (deviceInformation.IsHeadlessBikeVault)
            {
                // The vault path returns a mock device without touching BLE.
                return MockDeviceUtil.GetNonConnectedMockDevice(consoleType);
            }

            // The caller picks an immediate disconnect or an awaited one. Both pass forgetDevice
            // false.
            if (disconnectImmediate)
            {
                bleConsoleService.DisconnectImmediate(forgetDevice: false);
            }
            else
            {
                await bleConsoleService.Disconnect(forgetDevice: false);
            }

            var device = MockDeviceUtil.GetNonConnectedMockDevice(consoleType);

            try
            {
                // Connection errors are logged and not rethrown. The caller detects failure by
                // comparing the BLE service's CurrentDevice.
                await bleConsoleService.Connect(device, 45);
            }
            catch (Exception e)
            {
                Log.Error("Connection",
                          $"Error connecting to {device.GetType()} in {LogTag}.{nameof(PerformConnectToMockConsole)}.",
                          e);
            }

            return device;
        }

        private bool ShouldPromptUserForDisconnect()
        {
            // && binds tighter than ||. This is true when a real, not non-connected, console is
            // attached over a connected BLE service, or when the console's
            // FenreVioProDeviceConnection is reconnecting.
            return currentConsoleService.Console != null && !currentConsoleService.Console.IsNonconnectedConsole()
                && bleConsoleService?.IsConnectedToConsole == true
                || (currentConsoleService.Console?.Connection as FenreVioProDeviceConnection)?.IsReconnecting == true;
        }

        /// <summary>
        /// A hybrid override is checked first. On a vault the attached console is used if active,
        /// and the main console otherwise. Every other case asks the dashboard utility.
        /// </summary>
        private bool CurrentConsoleIs(MockType desiredConsoleType)
        {
            if (HybridConsoleOverride != null)
            {
                return desiredConsoleType == DashboardNonConnectedUtils.ConvertConsoleTypeToMockType(HybridConsoleOverride.ConsoleInfo.MachineType);
            }

            if (deviceInformation.IsHeadlessBikeVault)
            {
                return (currentConsoleService.IsAttachedConsoleActive)
                    ? desiredConsoleType == DashboardNonConnectedUtils.ConvertConsoleTypeToMockType(currentConsoleService.AttachedConsole.ConsoleInfo.MachineType)
                    : desiredConsoleType == DashboardNonConnectedUtils.ConvertConsoleTypeToMockType(currentConsoleService.Console.ConsoleInfo.MachineType);
            }

            return desiredConsoleType == DashboardNonConnectedUtils.GetMockTypeFromConsole(currentConsoleService);
        }

        private bool CurrentDeviceIsCompatibleWith(MockType consoleType)
        {
            // Only a treadmill or bike request on a hybrid machine counts as compatible.
            if ((consoleType == MockType.NonConnectedTreadmill || consoleType == MockType.NonConnectedBike)
                && currentConsoleService?.Console?.IsHybridMachine() == true)
            {
                return true;
            }

            return false;
        }
    }
}
