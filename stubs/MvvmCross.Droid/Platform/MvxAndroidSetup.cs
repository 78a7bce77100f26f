// Stand-in for MvvmCross 5.x MvvmCross.Droid.Platform (MvxAndroidSetup, MvxAndroidSetupSingleton,
// IMvxAndroidActivityLifetimeListener, MvxAndroidMainThreadDispatcher) and MvvmCross.Platform.Droid.Platform
// (IMvxAndroidCurrentTopActivity, IMvxAndroidGlobals): the Android setup on the core's MvxSetup. Primary: IoC, debug
// trace, the Android globals. Secondary (the core's order): plugins, the app (CreateApp), the views container, the
// view dispatcher over CreateViewPresenter's presenter and the UI thread, the view-model loader, the binding builder
// with the Android target bindings (FillTargetFactories) and the layouts' view maker, the view lookup
// (activity classes to view models), the lifetime monitor, InitializeLastChance. The singleton runs it once a process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Droid
{
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }

        string ExecutableNamespace { get; }

        Assembly ExecutableAssembly { get; }
    }
}

namespace MvvmCross.Platform.Droid.Platform
{
    /// <summary>The activity on top (the one last created, started or resumed).</summary>
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }
}

namespace MvvmCross.Droid.Platform
{
    /// <summary>Told of each Mvx activity's lifecycle.</summary>
    public interface IMvxAndroidActivityLifetimeListener
    {
        void OnCreate(Activity activity);

        void OnStart(Activity activity);

        void OnRestart(Activity activity);

        void OnResume(Activity activity);

        void OnPause(Activity activity);

        void OnStop(Activity activity);

        void OnDestroy(Activity activity);

        void OnViewNewIntent(Activity activity);
    }

    /// <summary>Runs actions on the UI thread (the main looper's): at once when called there, else posted to it.</summary>
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadDispatcher
    {
        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (Looper.MainLooper == null || Looper.MainLooper.IsCurrentThread)
                ExceptionMaskedAction(action, maskExceptions);
            else
                Application.SynchronizationContext.Post(_ => ExceptionMaskedAction(action, maskExceptions), null);
            return true;
        }
    }

    public abstract class MvxAndroidSetup : MvxSetup, IMvxAndroidGlobals
    {
        private readonly Context applicationContext;

        protected MvxAndroidSetup(Context applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public Context ApplicationContext => applicationContext;

        public virtual string ExecutableNamespace => GetType().Namespace;

        public virtual Assembly ExecutableAssembly => GetType().GetTypeInfo().Assembly;

        public override void InitializePrimary()
        {
            base.InitializePrimary();
            Mvx.RegisterSingleton<IMvxAndroidGlobals>(this);
        }

        protected override IMvxViewsContainer CreateViewsContainer()
        {
            var container = new MvxAndroidViewsContainer(applicationContext);
            Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(container);
            Mvx.RegisterSingleton<IMvxAndroidViewModelLoader>(container);
            return container;
        }

        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            var presenter = CreateViewPresenter();
            if (!Mvx.CanResolve<IMvxAndroidViewPresenter>())
                Mvx.RegisterSingleton(presenter);
            Mvx.RegisterSingleton<IMvxViewPresenter>(presenter);
            return new MvxViewDispatcher(presenter, new MvxAndroidMainThreadDispatcher());
        }

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();

        /// <summary>The binding registries, and what makes and binds the views of layouts.</summary>
        protected override void InitializeBindingBuilder()
        {
            base.InitializeBindingBuilder();
            Mvx.RegisterSingleton<IMvxAndroidViewBinder>(new MvxAndroidViewBinder(ViewNamespaceAbbreviations));
        }

        /// <summary>The Android views' own bindings (Text, Click, Visible, Checked, ItemsSource ...).</summary>
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            MvxAndroidBindingBuilder.FillTargetFactories(registry);
        }

        /// <summary>The property a binding that names no target takes: a text view's Text.</summary>
        protected override void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            base.FillBindingNames(registry);
            registry.AddOrOverwrite(typeof(Android.Widget.TextView), "Text");
        }

        /// <summary>Short prefixes that layouts may use for the namespaces of their view classes.</summary>
        protected virtual IDictionary<string, string> ViewNamespaceAbbreviations
            => new Dictionary<string, string> { ["Mvx"] = "MvvmCross.Binding.Droid.Views" };

        /// <summary>Where the views are looked for: the app's assembly.</summary>
        protected virtual IEnumerable<Assembly> ViewAssemblies => new[] { ExecutableAssembly };

        /// <summary>Pairs each Mvx activity class of the view assemblies with the view-model type its ViewModel property names.</summary>
        protected override void InitializeViewLookup()
        {
            var container = Mvx.Resolve<IMvxViewsContainer>();
            foreach (var assembly in ViewAssemblies.Distinct())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var viewType in types)
                {
                    if (viewType.IsAbstract || !typeof(IMvxView).IsAssignableFrom(viewType) || !typeof(Activity).IsAssignableFrom(viewType))
                        continue;
                    var viewModelType = MvxViewModelTypes.ForView(viewType);
                    if (viewModelType != null)
                        container.Add(viewModelType, viewType);
                }
            }
        }

        /// <summary>Runs the whole setup (the splash screen does it away from the UI thread).</summary>
        public virtual void InitializeFromSplashScreen() => Initialize();
    }

    /// <summary>The one setup of the process: made from the app's Setup class, initialized once.</summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object LockObject = new object();
        private static MvxAndroidSetupSingleton instance;

        private readonly MvxAndroidSetup setup;
        private Task initialization;
        private readonly List<IMvxSetupMonitor> monitors = new List<IMvxSetupMonitor>();
        private bool initialized;

        private MvxAndroidSetupSingleton(Context applicationContext)
        {
            setup = CreateSetup(applicationContext);
        }

        public MvxAndroidSetup Setup => setup;

        /// <summary>The singleton, made on first call (from the Setup class of the calling application's assembly).</summary>
        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (LockObject)
                return instance ??= new MvxAndroidSetupSingleton(applicationContext ?? Application.Context);
        }

        /// <summary>Runs the setup now, on this thread, unless it has run.</summary>
        public virtual void EnsureInitialized()
        {
            Task running;
            lock (LockObject)
            {
                if (initialized)
                    return;
                running = initialization;
                if (running == null)
                {
                    initialized = true;
                    setup.Initialize();
                    return;
                }
            }
            running.Wait();
        }

        /// <summary>Runs the setup on a worker thread; the monitor is told on the UI thread when it is done.</summary>
        public virtual void InitializeFromSplashScreen(IMvxSetupMonitor monitor)
        {
            lock (LockObject)
            {
                if (monitor != null && !monitors.Contains(monitor))
                    monitors.Add(monitor);
                if (initialized && initialization == null)
                {
                    FireComplete();
                    return;
                }
                if (initialization != null)
                {
                    if (initialization.IsCompleted)
                        FireComplete();
                    return;
                }
                initialized = true;
                initialization = Task.Run(() => setup.InitializeFromSplashScreen());
                initialization.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        MvxTrace.Trace(MvxTraceLevel.Error, "mvx", "Setup failed: {0}", t.Exception);
                    new MvxAndroidMainThreadDispatcher().RequestMainThreadAction(FireComplete);
                });
            }
        }

        public virtual void RemoveSplashScreen(IMvxSetupMonitor monitor)
        {
            lock (LockObject)
                monitors.Remove(monitor);
        }

        private void FireComplete()
        {
            IMvxSetupMonitor[] toTell;
            lock (LockObject)
                toTell = monitors.ToArray();
            foreach (var monitor in toTell)
                monitor.InitializationComplete();
        }

        /// <summary>The application's Setup: a concrete MvxAndroidSetup taking the application context.</summary>
        private static MvxAndroidSetup CreateSetup(Context applicationContext)
        {
            var setupType = FindSetupType(applicationContext);
            if (setupType == null)
                throw new MvxException("Could not find a Setup class for the application");
            try
            {
                return (MvxAndroidSetup)Activator.CreateInstance(setupType, applicationContext);
            }
            catch (TargetInvocationException e)
            {
                throw new MvxException(e.InnerException, "Failed to create the setup {0}", setupType.FullName);
            }
        }

        private static Type FindSetupType(Context applicationContext)
        {
            var assemblies = new List<Assembly>();
            if (applicationContext != null)
                assemblies.Add(applicationContext.GetType().GetTypeInfo().Assembly);
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (var assembly in assemblies.Distinct())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var found = types.FirstOrDefault(t => t.Name == "Setup" && typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>Told when the setup run from the splash screen is complete.</summary>
    public interface IMvxSetupMonitor
    {
        void InitializationComplete();
    }
}
