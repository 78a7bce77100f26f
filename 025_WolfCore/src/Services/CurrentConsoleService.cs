/*
 * Keeps track of which fitness console the app talks to and mirrors that choice into the shared
 * fitness console manager. CreateAsync builds the service and then loads the last known console
 * type, mock type, HLS result and saved Bluetooth machine id from the blob cache, so it must
 * finish before those values are read. The Console, AttachedConsole and IsAttachedConsoleActive
 * setters each push ActiveConsole to the manager, and WhenConsoleChanged forwards the manager's
 * change stream. Each persisted setter writes back under the same key that initialization reads. A
 * USB machine is connected on a background task and becomes a console only after it reports
 * connected and then initialized.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Console.Equipmentless;
using Shire.Core.Extensions;
using Shire.Core.Usb.Connection;
using System;
using System.Threading.Tasks;
namespace Wolf.Core.Services;

using Newtonsoft.Json;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Util.Hardware;
using fenreVio.Api.Util;
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shire.Core.ShireMvx;

public class CurrentConsoleService : ICurrentConsoleService, IClubService
{
    /// <summary>
    /// A manager value that is not a FenreVioProConsole arrives here as null after the as cast, and
    /// anything pushed into whenConsoleChanged is merged into the same stream.
    /// </summary>
    public IObservable<FenreVioProConsole> WhenConsoleChanged => FitnessConsoleManager.WhenConsoleChanged.Select(x => x as FenreVioProConsole).Merge(whenConsoleChanged);
    protected readonly Subject<FenreVioProConsole> whenConsoleChanged = new Subject<FenreVioProConsole>();

    private readonly IBlobCacheService cacheService;
    private readonly IHardwareInfo hardwareInfo;
    private readonly IPreferenceResolver preferenceResolver;
    private readonly IDeviceInformation deviceInformation;
    private readonly IWorkoutSettings workoutSettings;


    public CurrentConsoleService(IFitnessConsoleManager fitnessConsoleManager, IBlobCacheService cacheService, IHardwareInfo hardwareInfo, IPreferenceResolver preferenceResolver, IDeviceInformation deviceInformation, IWorkoutSettings workoutSettings)
    {
        this.cacheService = cacheService;
        this.hardwareInfo = hardwareInfo;
        this.preferenceResolver = preferenceResolver;
        this.deviceInformation = deviceInformation;
        this.workoutSettings = workoutSettings;
        this.FitnessConsoleManager = fitnessConsoleManager;
    }

    /// <summary>
    /// Must complete before the service is used, because the backing fields stay at their defaults
    /// until these reads finish.
    /// </summary>
    async Task<ICurrentConsoleService> InitializeAsync()
    {
        // new Guid() is Guid.Empty, so a cached Guid.Empty is skipped and SavedBleMachineId stays
        // null; a cached null assigns null, which leaves it null as well.
        var defaultId = new Guid();
        _lastKnownConsoleType = await cacheService.GetFromCache<ConsoleType?>(nameof(_lastKnownConsoleType), nameof(CurrentConsoleService), "", false);
        _lastMockType = await cacheService.GetFromCache<MockType?>(nameof(_lastMockType), nameof(CurrentConsoleService), "", false);
        _hlsVideoSupported = await cacheService.GetFromCache<fenreVio.Video.HlsSupported>(nameof(_hlsVideoSupported), nameof(CurrentConsoleService), "", false);
        Guid? lastRecordedGuid = await cacheService.GetFromCache<Guid?>(nameof(SavedBleMachineId), nameof(CurrentConsoleService), "", false);

        if (defaultId != lastRecordedGuid)
        {
            SavedBleMachineId = lastRecordedGuid;
        }
        return this;
    }

    /// <summary>
    /// Only this path runs InitializeAsync, and the returned task yields this instance once the
    /// cached values are loaded.
    /// </summary>
    public static Task<ICurrentConsoleService> CreateAsync(IFitnessConsoleManager fitnessConsoleManager, IBlobCacheService cacheService, IHardwareInfo hardwareInfo, IPreferenceResolver preferenceResolver, IDeviceInformation deviceInformation, IWorkoutSettings workoutSettings)
    {
        var storage = new CurrentConsoleService(fitnessConsoleManager, cacheService, hardwareInfo, preferenceResolver, deviceInformation, workoutSettings);
        return storage.InitializeAsync();
    }

    /// <summary>
    /// Reads weight, height and the metric preference one after another, then builds the estimator
    /// from Console rather than ActiveConsole.
    /// </summary>
    public async Task<IWorkoutEstimator> GetEstimator()
    {
        var weight = await preferenceResolver.UserWeightKgs().ConfigureAwait(false);
        var height = await preferenceResolver.UserHeightMeters().ConfigureAwait(false);
        var isMetric = await preferenceResolver.GetIsMetric().ConfigureAwait(false);
        return WorkoutEstimator.Factory(Console, weight, height, false, isMetric);
    }

    /// <summary>
    /// Falls back to ConsoleType.None when there is no active console or it has no machine type.
    /// </summary>
    public ConsoleType ConsoleType => GetCurrentConsoleType(ConsoleType.None);

    /// <summary>
    /// Null when ActiveConsole is null, because the lifted IsMock result is then null rather than
    /// false, and also when the active console reports being a mock.
    /// </summary>
    public FenreVioProConsole PhysicalConsole => ActiveConsole?.IsMock() == false ? ActiveConsole : null;

    /// <summary>
    /// Set in ConnectAndRememberUsbMachine as soon as the device reports connected, before its
    /// console has initialized.
    /// </summary>
    public IUsbDevice? CurrentUsbMachine { get; protected set; }

    public Guid? SavedBleMachineId { get; private set; }

    public bool LastConsoleWasNonConnected { get; set; }

    private FenreVioProConsole? _console;

    public FenreVioProConsole? Console
    {
        get => _console;
        set
        {
            _console = value;
            // The part number is recorded as the latest software number only for real consoles, so
            // an equipment-free console leaves the previous value in place.
            var infoPartNumber = value?.ConsoleInfo?.PartNumber;
            if (infoPartNumber != null && value is not EquipmentlessConsoleBase)
            {
                deviceInformation.LatestSoftwareNumber = infoPartNumber;
            }
            // Runs even when value is null, so clearing Console also re-points the manager.
            UpdateFitnessConsoleManagerCurrentConsole();
        }
    }
    private FenreVioProConsole? _attachedConsole;

    [JsonIgnore]
    public FenreVioProConsole? ActiveConsole
    {
        get
        {
            // Only a headless bike vault with the attached console switched active routes to
            // AttachedConsole. Every other case uses Console, even when an attached console is
            // set.
            if (deviceInformation.IsHeadlessBikeVault && IsAttachedConsoleActive)
            {
                return AttachedConsole;
            }
            return Console;
        }
    }

    [JsonIgnore]
    public FenreVioProConsole? AttachedConsole
    {
        get => _attachedConsole;
        set
        {
            _attachedConsole = value;
            UpdateFitnessConsoleManagerCurrentConsole();
        }
    }

    private bool _isAttachedConsoleActive;

    [JsonIgnore]
    public bool IsAttachedConsoleActive
    {
        get => _isAttachedConsoleActive;
        set
        {
            _isAttachedConsoleActive = value;
            UpdateFitnessConsoleManagerCurrentConsole();
        }
    }

    /// <summary>
    /// Called by all three setters, so after any change the manager holds whatever ActiveConsole
    /// resolves to at that moment.
    /// </summary>
    void UpdateFitnessConsoleManagerCurrentConsole()
    {
        FitnessConsoleManager.CurrentConsole = ActiveConsole;
    }

    public void RememberBleMachineId(Guid guid)
    {
        SavedBleMachineId = guid;
        // Written under the SavedBleMachineId key that InitializeAsync reads on the next start.
        cacheService.Flush(SavedBleMachineId, nameof(SavedBleMachineId), nameof(CurrentConsoleService), "", false);
    }

    public void ForgetBleMachineId(Guid guid)
    {
        // Clears only when the saved id matches, so forgetting a different machine leaves the
        // remembered one in place.
        if (SavedBleMachineId != null && SavedBleMachineId == guid)
        {
            SavedBleMachineId = null;
            cacheService.Flush(SavedBleMachineId, nameof(SavedBleMachineId), nameof(CurrentConsoleService), "", false);
        }
    }

    public void ForgetLastConnectedBleMachine()
    {
        SavedBleMachineId = null;
        // Clearing Console also pushes the new ActiveConsole to the manager. On a headless vault
        // with an active attached console, that is still the attached console.
        Console = null;
        cacheService.Flush(SavedBleMachineId, nameof(SavedBleMachineId), nameof(CurrentConsoleService), "", false);
    }

    /// <summary>
    /// Follows ActiveConsole, so on a headless bike vault it can report the attached machine's
    /// type.
    /// </summary>
    public ConsoleType? CurrentConsoleType => ActiveConsole?.ConsoleInfo?.MachineType;

    public ConsoleType GetCurrentConsoleType(ConsoleType defaultValue)
    {
        if (CurrentConsoleType == null)
        {
            return defaultValue;
        }
        return CurrentConsoleType.Value;
    }


    private ConsoleType? _lastKnownConsoleType;

    public ConsoleType LastKnownConsoleType
    {
        // An unset value reads as Undefined. Setting Undefined while unset still stores and
        // flushes it, because the nullable comparison treats null and Undefined as different.
        get => _lastKnownConsoleType ?? ConsoleType.Undefined;
        set
        {
            if (value == _lastKnownConsoleType) return;
            _lastKnownConsoleType = value;
            cacheService.Flush(_lastKnownConsoleType, nameof(_lastKnownConsoleType), nameof(CurrentConsoleService), "", false);
        }
    }
    private MockType? _lastMockType;

    public MockType? LastMockType
    {
        get => _lastMockType;
        set
        {
            // Assigning the current value, null included, skips the cache write.
            if (value == _lastMockType) return;
            _lastMockType = value;
            cacheService.Flush(_lastMockType, nameof(_lastMockType), nameof(CurrentConsoleService), "", false);
        }
    }

    /// <summary>
    /// Returns at once while the work runs on a thread-pool task. When tcsConnected is given, it
    /// completes after PostConnect or faults with the first exception; without it, the catch
    /// filters do not match, so exceptions are not caught here.
    /// </summary>
    public void ConnectAndRememberUsbMachine<T>(T device, Func<T, FenreVioProConsole> createConsoleFunc, TaskCompletionSource<object?>? tcsConnected = null) where T : IUsbDevice
    {
        void PostConnect(FenreVioProConsole console)
        {
            // A headless bike vault keeps its main console and treats the USB machine as the
            // attached one. Otherwise the Console setter re-points the manager, whose change
            // WhenConsoleChanged passes on, so subscribers get this console once.
            if (deviceInformation.IsHeadlessBikeVault)
            {
                AttachedConsole = console;
            }
            else
            {
                Console = console;
                if (console.ConsoleInfo.MachineType == ConsoleType.ESRide)
                {
                    workoutSettings.ShowSliders = true;
                }
            }
        }
        Task.Run(() =>
        {
            try
            {
                // The subscription is made before Connect is called, so a connected state raised
                // during Connect still reaches the handler. Where and Take(1) react only to the
                // first true value.
                device
                    .WhenConnectionStateChanged
                    .Where(x => x)
                    .Take(1)
                    .Subscribe(x =>
                    {
                        try
                        {
                            CurrentUsbMachine = device;
                            // The console is created only once the connection is up, and
                            // PostConnect waits for its first initialized signal before exposing
                            // it.
                            var console = createConsoleFunc(device);
                            console.WhenConsoleInitialized.Take(1).Subscribe((_) =>
                            {
                                try
                                {
                                    PostConnect(console);
                                    tcsConnected?.TrySetResult(null);
                                }
                                catch (Exception ex) when (tcsConnected != null)
                                {
                                    // TrySetException leaves a task that is already completed or
                                    // faulted unchanged.
                                    tcsConnected?.TrySetException(ex);
                                }
                            }, ex => tcsConnected?.TrySetException(ex));
                        }
                        catch (Exception ex) when (tcsConnected != null)
                        {
                            tcsConnected?.TrySetException(ex);
                        }
                    }, ex => tcsConnected?.TrySetException(ex));
                // The headless bike vault flag is passed straight through to the device's Connect.
                device.Connect(deviceInformation.IsHeadlessBikeVault);
            }
            catch (Exception ex) when (tcsConnected != null)
            {
                tcsConnected?.TrySetException(ex);
            }
        });
    }

    private fenreVio.Video.HlsSupported _hlsVideoSupported;

    public fenreVio.Video.HlsSupported HlsVideoSupported
    {
        get => _hlsVideoSupported;
        set
        {
            if (_hlsVideoSupported == value)
            {
                return;
            }
            _hlsVideoSupported = value;
            cacheService.Flush(_hlsVideoSupported, nameof(_hlsVideoSupported), nameof(CurrentConsoleService), "", false);
        }
    }

    /// <summary>
    /// Supported is kept once cached, so hardware is not checked again. Otherwise a device that is
    /// not built-in counts as Supported, and a built-in one depends on adaptive streaming. For
    /// example, a built-in device without it gives NotSupported, which is stored but worked out
    /// again on the next call.
    /// </summary>
    public fenreVio.Video.HlsSupported CheckForHlsSupport()
    {
        var supported = fenreVio.Video.HlsSupported.Untested;
        if (HlsVideoSupported != fenreVio.Video.HlsSupported.Supported)
        {
            if (hardwareInfo == null)
            {
                // Without hardware info the result is Untested, and that is stored too.
                supported = fenreVio.Video.HlsSupported.Untested;
            }
            else
            {
                supported = !deviceInformation.IsBuiltIn || hardwareInfo.SupportsAdaptiveStreaming
                    ? fenreVio.Video.HlsSupported.Supported
                    : fenreVio.Video.HlsSupported.NotSupported;
            }
        }
        else
        {
            supported = fenreVio.Video.HlsSupported.Supported;
        }
        // Goes through the setter, so the cache is written only when the result changed.
        HlsVideoSupported = supported;
        return supported;
    }

    #region Club Service
    /// <summary>
    /// Both club checks read Console, not ActiveConsole, so an attached console on a headless vault
    /// does not count.
    /// </summary>
    public bool IsBuiltinClub => deviceInformation.IsBuiltIn && Console?.ConsoleInfo?.IsClubUnit == true;

    public bool IsCurrentConsoleClub => Console?.ConsoleInfo?.IsClubUnit == true;

    #endregion

    /// <summary>
    /// True only while a workout container is set and the console's latest basic info reports a
    /// recoverable workout. A missing console or missing info gives false.
    /// </summary>
    public bool IsInWorkout => workoutSettings.WorkoutContainer != null && Console?.LatestBasicInfo?.IsInRecoverableWorkout() == true;

    public IFitnessConsoleManager FitnessConsoleManager { get; }
}
