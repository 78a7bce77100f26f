/*
 * Raises WhenConsoleTypeChanged when a newly connected console should count as a different
 * console. That means its type changed, it replaced a non-connected console, or it keeps the same
 * type but has a different mock type. The previous type, non-connected flag and mock type are
 * seeded from currentConsoleService at construction. They then live as locals captured by the
 * subscription callback, which updates them on every Connected event. Dispose ends the
 * subscription.
 */
namespace Wolf.Core.Services
{
    using System;
    using Shire.Core.Extensions;
    using System.Reactive;
    using System.Reactive.Subjects;
    using fenreVio.Logger;
    using Pelrenia.Core;
    using Pelrenia.Core.Connection;
    using Pelrenia.Core.Util;

    public class ConsoleTypeChangeService : IConsoleTypeChangeService
    {
        private readonly ILocalSettings localSettings;
        private readonly Shire.Core.Services.ICurrentConsoleService currentConsoleService;
        private IDisposable consoleChangedSub;
        /// <summary>
        /// The signal carries no data, so subscribers must query the current console themselves.
        /// </summary>
        private readonly Subject<Unit> _whenConsoleTypeChanged = new Subject<Unit>();
        public IObservable<Unit> WhenConsoleTypeChanged => _whenConsoleTypeChanged;

        public ConsoleTypeChangeService(ILocalSettings localSettings, IBleConsoleService bleConsoleService, Shire.Core.Services.ICurrentConsoleService currentConsoleService)
        {
            this.localSettings = localSettings;
            this.currentConsoleService = currentConsoleService;

            // These locals hold the comparison state for the callback below, not fields.
            ConsoleType prevConsoleType = currentConsoleService.LastKnownConsoleType;
            bool prevNCState = currentConsoleService.LastConsoleWasNonConnected;
            MockType? prevMockType = currentConsoleService.LastMockType;

            Log.Trace("Connection", $"prevConsoleType has been initialized with ConsoleType: {prevConsoleType} NC: {prevNCState}");

            // With a null bleConsoleService, nothing subscribes and no change is ever raised.
            consoleChangedSub = bleConsoleService?.WhenConnectionStateChanged.SubscribeAsyncWithErrorLogging(async connectionState =>
            {
                // Only Connected events count, so the previous values persist across disconnects.
                if (connectionState != ConsoleConnectionState.Connected)
                    return;

                var consoleType = GetConsoleType();
                var isNC = currentConsoleService.ActiveConsole?.IsNonconnectedConsole() == true;
                // A mock type exists only for non-connected consoles, which the check before the
                // cast guarantees. Real consoles yield null.
                var mockType = currentConsoleService.ActiveConsole?.IsNonconnectedConsole() == true ? ((Pelrenia.Core.Mock.Nonconnected.INonconnectedFitnessConsole)currentConsoleService.ActiveConsole).MockType : (MockType?)null;
                // This fires only when going from non-connected to connected. For example,
                // previous NC true and now NC false makes it true.
                var swappedNC = !isNC && prevNCState;
                var swappedConsoleTypes = consoleType != prevConsoleType;
                // For example, the same type with a previous mock type and a real console now
                // (null) makes this true.
                var isDifMocks = consoleType == prevConsoleType && mockType != prevMockType;
                Log.Trace("Connection", $"New connection detected. New ConsoleType: {consoleType} Previous ConsoleType: {prevConsoleType}");
                Log.Trace("Connection", $"New Console NC Status: {isNC} Previous Console NC Status: {prevNCState}");
                // The previous values are updated whether or not the event fires, so each
                // connection is compared with the one immediately before it.
                prevConsoleType = consoleType;
                prevNCState = isNC;
                prevMockType = mockType;

                if (swappedNC || swappedConsoleTypes || isDifMocks)
                {
                    // A swap match should be treated as a brand new console connection.
                    Log.Trace("Connection", $"Triggering WhenConsoleTypeChanged -- Swapped Non Connected Status {swappedNC} or swappedConsoleTypes {swappedConsoleTypes}");
                    _whenConsoleTypeChanged.OnNext(default);
                }
            });
        }

        public void Dispose()
        {
            this.consoleChangedSub?.Dispose();
            this.consoleChangedSub = null;
        }

        private ConsoleType GetConsoleType()
        {
            // Falls back to Unknown when the current type cannot be determined.
            return currentConsoleService.GetCurrentConsoleType(ConsoleType.Unknown);
        }
    }
}
