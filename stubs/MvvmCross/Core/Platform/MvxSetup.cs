// Stand-in for MvvmCross 5.x MvvmCross.Core.Platform.MvxSetup: the start-up order of an app. Primary: a fresh
// IoC container, debug trace. Secondary: plugins, the app (created, initialized - it registers its app start),
// views container, view dispatcher (from the host's presenter), view-model loader, view lookup, lifetime
// monitor, last chance. The host then starts the app through IMvxAppStart.
using System;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.Platform
{
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            InitializePrimary();
            InitializeSecondary();
        }

        public virtual void InitializePrimary()
        {
            InitializeIoC();
            InitializeDebugServices();
        }

        public virtual void InitializeSecondary()
        {
            InitializePluginFramework();
            InitializeApp();
            InitializeViewsContainer();
            InitializeViewDispatcher();
            InitializeViewModelLoader();
            InitializeViewLookup();
            InitializeLifetimeMonitor();
            InitializeLastChance();
        }

        /// <summary>Starts the app the app registered (its IMvxAppStart).</summary>
        public virtual void StartApp(object hint = null)
        {
            Mvx.Resolve<IMvxAppStart>().Start(hint);
        }

        protected virtual void InitializeIoC()
        {
            Mvx.ResetContainer();
        }

        protected virtual void InitializeDebugServices()
        {
            var trace = CreateDebugTrace();
            Mvx.RegisterSingleton(trace);
            MvxTrace.Instance = trace;
        }

        protected virtual IMvxTrace CreateDebugTrace() => new MvxDebugTrace();

        /// <summary>Runs the plugin bootstrap actions declared in the setup's assembly.</summary>
        protected virtual void InitializePluginFramework()
        {
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());
            var bootstrapTypes = GetType().GetTypeInfo().Assembly.GetTypes()
                .Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in bootstrapTypes)
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
        }

        protected virtual void InitializeApp()
        {
            var app = CreateApp();
            Mvx.RegisterSingleton(app);
            app.Initialize();
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeViewsContainer()
        {
            Mvx.RegisterSingleton<IMvxViewsContainer>(CreateViewsContainer());
        }

        protected virtual IMvxViewsContainer CreateViewsContainer() => new MvxViewsContainer();

        protected virtual void InitializeViewDispatcher()
        {
            var dispatcher = CreateViewDispatcher();
            Mvx.RegisterSingleton(dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
        }

        /// <summary>The host's dispatcher: its view presenter and main thread.</summary>
        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        protected virtual void InitializeViewModelLoader()
        {
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
        }

        protected virtual void InitializeViewLookup()
        {
        }

        protected virtual void InitializeLifetimeMonitor()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }
    }

    /// <summary>The default trace: lines to System.Diagnostics.Debug.</summary>
    public class MvxDebugTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message) => Trace(level, tag, message());

        public void Trace(MvxTraceLevel level, string tag, string message)
            => System.Diagnostics.Debug.WriteLine($"{tag}:{level}:{message}");

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
            => Trace(level, tag, string.Format(message, args));
    }
}
