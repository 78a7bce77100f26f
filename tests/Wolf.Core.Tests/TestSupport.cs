/*
 * These helpers rebuild the app's core for one test in MvvmCross's static container. Start clears
 * the container and then registers in-memory settings and workout settings, an API service aimed
 * at the given URL, always-online connectivity, a flag manager with no flags, and a dispatcher
 * that records navigation instead of showing it. Other platform services are Null proxies built on
 * DispatchProxy, and each of their members returns its type's default. Each Start replaces the
 * whole container, so view models must be built after the Start of the app they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Environments;
using fenreVio.Api.Util;
using Microsoft.AspNetCore.Builder;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Shire.Core.LaunchDarkly;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.WebView;
using Shire.Core.Wifi;
using Wolf.Core.Services;
using Xunit;

// The tests share MvvmCross's one IoC container, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wolf.Core.Tests
{
    /// <summary>
    /// The app's core as the start sets it up for a screen, with the platform's services replaced: settings in
    /// memory, the API pointed at the stand-in, navigation recorded instead of shown.
    /// </summary>
    class App
    {
        /// <summary>
        /// This same pair goes to the environment and is also posted by StartTests.Token, so both
        /// sign-in paths authenticate as one client.
        /// </summary>
        public const string ClientId = "wolf-console";
        public const string ClientSecret = "wolf-console-secret";

        /// <summary>
        /// Recorder appends every show request here in arrival order; ShownTypes projects it to
        /// view model types.
        /// </summary>
        public readonly List<MvxViewModelRequest> Shown = new List<MvxViewModelRequest>();
        /// <summary>The view models a close hint asked to close.</summary>
        public readonly List<object> Closed = new List<object>();
        public LocalSettings Settings;
        public FenrevioApiService Api;

        public static async Task<App> Start(string url)
        {
            var app = new App();
            // The reset must come before the registrations; otherwise singletons from an earlier
            // test would still resolve.
            Mvx.ResetContainer();
            // An in-memory blob cache means nothing persists between starts, so every app begins
            // signed out.
            app.Settings = await LocalSettings.LoadLocalSettings(new InMemoryBlobCache());
            Mvx.RegisterSingleton<ILocalSettings>(app.Settings);
            // the workout settings, as the app's setup registers them: the running workout's container is theirs
            Mvx.RegisterSingleton<IWorkoutSettings>(await WorkoutSettings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache())));
            // The API gets its own pair of caches, separate from the workout settings' caches.
            app.Api = new FenrevioApiService(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()), new LocalEnvironment(url),
                new AuthenticatedHttpClientHandlerFactory(), gzipPostData: true, isDebug: false);
            Mvx.RegisterSingleton<IFenrevioApiService>(app.Api);
            Mvx.RegisterSingleton<IConnectivity>(new Online());
            Mvx.RegisterSingleton<IFeatureFlagManager>(new Flags());
            Mvx.RegisterSingleton<IMvxViewDispatcher>(new Recorder(app.Shown, app.Closed));
            Mvx.RegisterSingleton(Null<IPlatformInformation>());
            Mvx.RegisterSingleton(Null<IWifiService>());
            Mvx.RegisterSingleton(Null<IWebViewStore>());
            return app;
        }

        /// <summary>The view models asked for so far (a close is not one).</summary>
        public List<Type> ShownTypes => Shown.Select(r => r.ViewModelType).ToList();

        /// <summary>
        /// ConfigureViperSettings points the environment's endpoints at the given URL.
        /// </summary>
        class LocalEnvironment : FenrevioTestEnvironment
        {
            public LocalEnvironment(string url) : base(App.ClientId, App.ClientSecret)
            {
                ConfigureViperSettings(url);
            }
        }

        class Online : IConnectivity
        {
            public bool IsConnected => true;
            /// <summary>
            /// Every host is reported reachable at once, whatever the port or timeout.
            /// </summary>
            public Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000) => Task.FromResult(true);
            /// <summary>
            /// Empty accessors drop subscribers, so no change is ever raised.
            /// </summary>
            public event ConnectivityChangedEventHandler ConnectivityChanged { add { } remove { } }
            public void Dispose() { }
        }

        /// <summary>The flag service with no flags set; its sync of the user is done.</summary>
        class Flags : IFeatureFlagManager
        {
            /// <summary>
            /// Sync completes immediately and never contacts a flag service.
            /// </summary>
            public Task SyncRemoteFlags(bool ignoreRecentSync = false) => Task.CompletedTask;
            public bool IsFeatureEnabled(FeatureFlags flag) => false;
            /// <summary>
            /// The overloads that take a default return it unchanged, so code paths behave as the
            /// caller's default decides.
            /// </summary>
            public bool IsFeatureEnabled(FeatureFlags flag, bool defaultValue) => defaultValue;
            public bool GetBool(FeatureFlags flag, bool defaultValue = false) => defaultValue;
            public void ToggleFeature(FeatureFlags flag, bool enable) { }
            public string GetString(FeatureFlags flag) => null;
            public int GetInt(FeatureFlags flag, int fallback = 0) => fallback;
            public IDictionary<string, string> GetAllUsedFlags() => new Dictionary<string, string>();
            public void SetBoolFlagTemporarily(FeatureFlags flag, bool value) { }
            public void SetStringFlagTemporarily(FeatureFlags flag, string value) { }
            public void SetIntFlagTemporarily(FeatureFlags flag, int value) { }
            public IObservable<IDictionary<string, string>> WhenUrlsUpdated => Observable.Never<IDictionary<string, string>>();
            /// <summary>
            /// A BehaviorSubject replays Succeeded to every subscriber, including late ones, so
            /// code waiting for the user sync continues at once.
            /// </summary>
            public IObservable<LaunchDarklySyncState> UserSynced { get; } = new BehaviorSubject<LaunchDarklySyncState>(new LaunchDarklySyncState(LaunchDarklySyncStatus.Succeeded));
        }

        /// <summary>Runs what is asked on the main thread at once, and keeps the screens asked for.</summary>
        class Recorder : IMvxViewDispatcher
        {
            readonly List<MvxViewModelRequest> shown;
            readonly List<object> closed;

            public Recorder(List<MvxViewModelRequest> shown, List<object> closed) => (this.shown, this.closed) = (shown, closed);

            /// <summary>
            /// The action runs synchronously on the calling thread, so main-thread work has
            /// finished before this returns true.
            /// </summary>
            public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
            {
                action();
                return true;
            }

            public bool ShowViewModel(MvxViewModelRequest request)
            {
                // The list is locked while the request is added.
                lock (shown)
                    shown.Add(request);
                return true;
            }

            public bool ChangePresentation(MvxPresentationHint hint)
            {
                // A hint that is not a close hint is recorded as null.
                lock (closed)
                    closed.Add((hint as MvxClosePresentationHint)?.ViewModelToClose);
                return true;
            }
        }

        /// <summary>A platform service that does nothing: members answer their type's default (done tasks,
        /// silent observables).</summary>
        public static T Null<T>() where T : class => DispatchProxy.Create<T, NullProxy>();

        public class NullProxy : DispatchProxy
        {
            /// <summary>
            /// The checks run in order: void, Task, Task&lt;T&gt;, IObservable&lt;T&gt;, then any
            /// other type.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                var type = targetMethod.ReturnType;
                if (type == typeof(void))
                    return null;
                if (type == typeof(Task))
                    return Task.CompletedTask;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = type.GetGenericArguments()[0];
                    // Wraps the result type's default in a completed task, so Task<bool> completes
                    // with false and Task<string> completes with null.
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result)
                        .Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IObservable<>))
                {
                    // Observable.Never has overloads, so the one without parameters is chosen
                    // before it is closed over the element type; the observable never emits and
                    // never completes.
                    return typeof(Observable).GetMethods().First(m => m.Name == nameof(Observable.Never) && m.GetParameters().Length == 0)
                        .MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, null);
                }
                // For example, bool gives false and int gives 0, while strings, interfaces and
                // other reference types give null.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
