/*
 * Extends connected-app authorization with Apple Health details: the authorization timestamp, the
 * current connection state, whether the permissions modal is showing, and observable streams of
 * both.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.ConnectedApps.Services;

namespace Wolf.Core.ConnectedApps.HealthKit.Services
{
    public interface IAppleHealthAuthorizationService : IConnectedAppAuthorizationService
    {
        Task<DateTime> GetAuthorizationTimestampAsync();
        AppleHealthConnectionState ConnectionState { get; }
        bool IsPresentingPermissionsModal { get; }
        IObservable<AppleHealthConnectionState> WhenConnectionStateChanged { get; }
        IObservable<bool> WhenPresentingPermissionsModal { get; }
    }
}
