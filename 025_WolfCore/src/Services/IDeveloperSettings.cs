/*
 * Declares developer toggles and overrides: a safety start, mock devices, mock HR UI with a change
 * observable, and a mock DMK service. It also covers debug overlays, tach and HR info, visible
 * analytics, offline video storage, a nullable spoofed subscription type, a VelleNia user flag,
 * the last TCP/IP virtual console address, and a Hermes view model string.
 */
using fenreVio.Api.DataObjects;
using System;

namespace Wolf.Core.Services
{
    public interface IDeveloperSettings
    {
        bool EnableSafetyStartForDev { get; set; }
        bool MockDevicesEnabled { get; set; }
        bool MockHRUIEnabled { get; set; }
        IObservable<bool> OnMockHRUIChanged { get; }
        bool AppVersionOverlayEnabled { get; set; }
        bool IsOfflineVideoStorageEnabled { get; set; }
        User.SubscriptionTypes? SpoofSubscriptionType { get; set; }
        bool SpoofIsVelleNiaUser { get; set; }
        string LastTcpIpVirtualConsoleAddress { get; set; }
        bool ShowHRDebugInfo { get; set; }
        bool ShowMediaPlayerDebugOverlay { get; set; }
        bool DebugTachEnabled { get; set; }
        bool MockDMKServiceEnabled { get; set; }
        bool VisibleAnalytics { get; set; }
        string HermesViewModel { get; set; }
    }
}
