/*
 * Holds developer-only toggles and overrides, each backed by a private field and persisted to the
 * blob cache under the IDeveloperSettings group. CreateAsync constructs the instance and awaits
 * InitializeAsync, which loads the persisted fields one after another and then pushes the loaded
 * mock heart-rate UI flag to its subject. Each setter updates its field and flushes it under the
 * same key it was loaded from, and most skip the write when the value is unchanged. Only the mock
 * heart-rate UI flag is also published as an observable, and ShowMediaPlayerDebugOverlay is not
 * persisted at all.
 */
using static fenreVio.Api.DataObjects.User;
using fenreVio.Api.Util;
using System.Reactive.Subjects;
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services;

public sealed class DeveloperSettings : IDeveloperSettings
{
    private readonly IBlobCacheService cacheService;

    private bool _enableSafetyStartForDev;
    private bool _appVersionOverlayEnabled;
    private SubscriptionTypes? _spoofSubscriptionType;
    private bool _spoofIsVelleNiaUser;
    private string? _lastTcpIpVirtualConsoleAddress;
    private bool _isOfflineVideoStorageEnabled;
    private bool _showHRDebugInfo;
    private bool _mockDevicesEnabled;
    private bool _mockHRUIEnabled;
    private bool _debugTachEnabled;
    private bool _mockDMKServiceEnabled;
    private bool _visibleAnalytics;
    private string? _hermesViewModel;
    /// <summary>
    /// Not backed by the cache, so it starts false on every new instance and is never restored.
    /// </summary>
    public bool ShowMediaPlayerDebugOverlay { get; set; }

    /// <summary>
    /// Leaves every field at its default. CreateAsync is the path that also loads the persisted
    /// values.
    /// </summary>
    public DeveloperSettings(IBlobCacheService cacheService)
    {
        this.cacheService = cacheService;
    }
    /// <summary>
    /// Each field is read back under its own name, matching the key its setter flushes to.
    /// </summary>
    private async Task<IDeveloperSettings> InitializeAsync()
    {
        _enableSafetyStartForDev = await cacheService.GetFromCache<bool>(nameof(_enableSafetyStartForDev), nameof(IDeveloperSettings), "", false);
        _appVersionOverlayEnabled = await cacheService.GetFromCache<bool>(nameof(_appVersionOverlayEnabled), nameof(IDeveloperSettings), "", false);
        _spoofSubscriptionType = await cacheService.GetFromCache<SubscriptionTypes?>(nameof(_spoofSubscriptionType), nameof(IDeveloperSettings), "", false);
        _spoofIsVelleNiaUser = await cacheService.GetFromCache<bool>(nameof(_spoofIsVelleNiaUser), nameof(IDeveloperSettings), "", false);
        _lastTcpIpVirtualConsoleAddress = await cacheService.GetFromCache<string?>(nameof(_lastTcpIpVirtualConsoleAddress), nameof(IDeveloperSettings), "", false);
        _isOfflineVideoStorageEnabled = await cacheService.GetFromCache<bool>(nameof(_isOfflineVideoStorageEnabled), nameof(IDeveloperSettings), "", false);
        _mockDevicesEnabled = await cacheService.GetFromCache<bool>(nameof(_mockDevicesEnabled), nameof(IDeveloperSettings), "", false);
        _mockHRUIEnabled = await cacheService.GetFromCache<bool>(nameof(_mockHRUIEnabled), nameof(IDeveloperSettings), "", false);
        _debugTachEnabled = await cacheService.GetFromCache<bool>(nameof(_debugTachEnabled), nameof(IDeveloperSettings), "", false);
        _mockDMKServiceEnabled = await cacheService.GetFromCache<bool>(nameof(_mockDMKServiceEnabled), nameof(IDeveloperSettings), "", false);
        _visibleAnalytics = await cacheService.GetFromCache<bool>(nameof(_visibleAnalytics), nameof(IDeveloperSettings), "", false);
        _showHRDebugInfo = await cacheService.GetFromCache<bool>(nameof(_showHRDebugInfo), nameof(IDeveloperSettings), "", false);
        _hermesViewModel = await cacheService.GetFromCache<string?>(nameof(_hermesViewModel), nameof(IDeveloperSettings), "", false);
        // Publishes the loaded value, so OnMockHRUIChanged subscribers move from the subject's
        // initial false to the persisted state. The subject already exists here because field
        // initializers run before the constructor body.
        _onMockHRUIChanged.OnNext(_mockHRUIEnabled);
        return this;
    }

    /// <summary>
    /// The returned task completes with the instance only after every cached value has been read.
    /// </summary>
    public static Task<IDeveloperSettings> CreateAsync(IBlobCacheService cacheService)
    {
        var storage = new DeveloperSettings(cacheService);
        return storage.InitializeAsync();
    }

    public bool EnableSafetyStartForDev
    {
        get => _enableSafetyStartForDev;
        set
        {
            // Equals on bool behaves like ==, so assigning the current value skips the flush.
            if (value.Equals(_enableSafetyStartForDev))
            {
                return;
            }
            _enableSafetyStartForDev = value;
            cacheService.Flush(_enableSafetyStartForDev, nameof(_enableSafetyStartForDev), nameof(IDeveloperSettings), "", false);
        }
    }

    public bool AppVersionOverlayEnabled
    {
        get => _appVersionOverlayEnabled;
        set
        {
            // This setter has no equality check, so every assignment, even of the current value,
            // writes to the cache.
            _appVersionOverlayEnabled = value;
            cacheService.Flush(_appVersionOverlayEnabled, nameof(_appVersionOverlayEnabled), nameof(IDeveloperSettings), "", false);
        }
    }

    public SubscriptionTypes? SpoofSubscriptionType
    {
        get => _spoofSubscriptionType;
        set
        {
            // The lifted comparison treats null as equal to null, so clearing an already cleared
            // spoof does not flush.
            if (value == _spoofSubscriptionType) return;
            _spoofSubscriptionType = value;
            cacheService.Flush(_spoofSubscriptionType, nameof(_spoofSubscriptionType), nameof(IDeveloperSettings), "", false);
        }
    }

    public bool SpoofIsVelleNiaUser
    {
        get => _spoofIsVelleNiaUser;
        set
        {
            if (_spoofIsVelleNiaUser == value) return;
            _spoofIsVelleNiaUser = value;
            cacheService.Flush(_spoofIsVelleNiaUser, nameof(_spoofIsVelleNiaUser), nameof(IDeveloperSettings), "", false);
        }
    }

    public string? LastTcpIpVirtualConsoleAddress
    {
        get => _lastTcpIpVirtualConsoleAddress;
        set
        {
            // String equality compares contents, so assigning equal text skips the write.
            if (value == _lastTcpIpVirtualConsoleAddress) return;
            _lastTcpIpVirtualConsoleAddress = value;
            cacheService.Flush(_lastTcpIpVirtualConsoleAddress, nameof(_lastTcpIpVirtualConsoleAddress), nameof(IDeveloperSettings), "", false);
        }
    }

    public bool IsOfflineVideoStorageEnabled
    {
        get => _isOfflineVideoStorageEnabled;
        set
        {
            if (_isOfflineVideoStorageEnabled == value) return;
            _isOfflineVideoStorageEnabled = value;
            cacheService.Flush(_isOfflineVideoStorageEnabled, nameof(_isOfflineVideoStorageEnabled), nameof(IDeveloperSettings), "", false);
        }
    }
    public bool ShowHRDebugInfo
    {
        get => _showHRDebugInfo;
        set
        {
            if (_showHRDebugInfo == value) return;
            _showHRDebugInfo = value;
            cacheService.Flush(_showHRDebugInfo, nameof(_showHRDebugInfo), nameof(IDeveloperSettings), "", false);
        }
    }
    public bool MockDevicesEnabled
    {
        get => _mockDevicesEnabled;
        set
        {
            if (_mockDevicesEnabled == value) return;
            _mockDevicesEnabled = value;
            cacheService.Flush(_mockDevicesEnabled, nameof(_mockDevicesEnabled), nameof(IDeveloperSettings), "", false);
        }
    }

    public bool MockHRUIEnabled
    {
        get => _mockHRUIEnabled;
        set
        {
            if (_mockHRUIEnabled == value) return;
            _mockHRUIEnabled = value;
            cacheService.Flush(_mockHRUIEnabled, nameof(_mockHRUIEnabled), nameof(IDeveloperSettings), "", false);
            // Published only after the flush and only on a real change, so this setter never emits
            // the same value twice in a row.
            _onMockHRUIChanged.OnNext(_mockHRUIEnabled);
        }
    }

    public bool DebugTachEnabled
    {
        get => _debugTachEnabled;
        set
        {
            if (_debugTachEnabled == value) return;
            _debugTachEnabled = value;
            cacheService.Flush(_debugTachEnabled, nameof(_debugTachEnabled), nameof(IDeveloperSettings), "", false);
        }
    }
    public bool MockDMKServiceEnabled
    {
        get => _mockDMKServiceEnabled;
        set
        {
            if (_mockDMKServiceEnabled == value) return;
            _mockDMKServiceEnabled = value;
            cacheService.Flush(_mockDMKServiceEnabled, nameof(_mockDMKServiceEnabled), nameof(IDeveloperSettings), "", false);
        }
    }

    public bool VisibleAnalytics
    {
        get => _visibleAnalytics;
        set
        {
            if (_visibleAnalytics == value) return;
            _visibleAnalytics = value;
            cacheService.Flush(_visibleAnalytics, nameof(_visibleAnalytics), nameof(IDeveloperSettings), "", false);
        }
    }

    /// <summary>
    /// A BehaviorSubject replays its latest value, so a late subscriber to OnMockHRUIChanged
    /// receives the current flag immediately.
    /// </summary>
    private readonly BehaviorSubject<bool> _onMockHRUIChanged = new BehaviorSubject<bool>(false);


    public string? HermesViewModel
    {
        get => _hermesViewModel;
        set
        {
            // Same pattern as the other string setting: equal text causes no cache write.
            if (_hermesViewModel == value) return;
            _hermesViewModel = value;
            cacheService.Flush(_hermesViewModel, nameof(_hermesViewModel), nameof(IDeveloperSettings), "", false);
        }
    }

    /// <summary>
    /// Exposed only as IObservable, so callers can subscribe but cannot push values.
    /// </summary>
    public IObservable<bool> OnMockHRUIChanged => _onMockHRUIChanged;
}
