// Stand-in for MvvmCross 5.x MvvmCross.Core.Platform.MvxSetup: the start-up order of an app. Primary: a fresh
// IoC container, debug trace. Secondary: plugins, the app (created, initialized - it registers its app start),
// views container, view dispatcher (from the host's presenter), view-model loader, binding builder (target
// factories, converters by name), view lookup, lifetime monitor, last chance. The host then starts the app
// through IMvxAppStart.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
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
            InitializeBindingBuilder();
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

        protected virtual void InitializeBindingBuilder()
        {
            new MvxBindingBuilder().DoRegistration();
            FillTargetFactories(Mvx.Resolve<IMvxTargetBindingFactoryRegistry>());
            var converters = Mvx.Resolve<MvxValueConverterRegistry>();
            converters.Fill(ValueConverterAssemblies);
            FillValueConverters(converters);
            FillBindingNames(Mvx.Resolve<IMvxBindingNameRegistry>());
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
        }

        protected virtual void FillBindingNames(IMvxBindingNameRegistry registry)
        {
        }

        /// <summary>
        /// Where the converters known by name are found: the setup's and the app's assemblies and the assemblies
        /// they use that are built on this one (and this one).
        /// </summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies
        {
            get
            {
                var mvx = typeof(MvxSetup).GetTypeInfo().Assembly;
                var found = new List<Assembly> { mvx };
                var toVisit = new Queue<Assembly>();
                toVisit.Enqueue(GetType().GetTypeInfo().Assembly);
                if (Mvx.TryResolve(out IMvxApplication app))
                    toVisit.Enqueue(app.GetType().GetTypeInfo().Assembly);
                while (toVisit.Count > 0)
                {
                    var assembly = toVisit.Dequeue();
                    if (found.Contains(assembly))
                        continue;
                    var references = assembly.GetReferencedAssemblies();
                    if (!references.Any(r => r.Name == mvx.GetName().Name))
                        continue;
                    found.Add(assembly);
                    foreach (var reference in references)
                    {
                        try
                        {
                            toVisit.Enqueue(Assembly.Load(reference));
                        }
                        catch (Exception e) when (e is System.IO.FileNotFoundException || e is System.IO.FileLoadException || e is BadImageFormatException)
                        {
                        }
                    }
                }
                return found;
            }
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

        /// <summary>
        /// If the format does not match its arguments, string.Format throws a FormatException out
        /// of this call. MvvmCross's debug trace catches that exception and traces an error line
        /// instead.
        /// </summary>
        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
            => Trace(level, tag, string.Format(message, args));
    }
}
