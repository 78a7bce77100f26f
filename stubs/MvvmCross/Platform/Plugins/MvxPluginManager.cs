// Stand-in for MvvmCross 5.x MvvmCross.Platform.Plugins: plugin loaders, the platform plugins registered for
// them, and the bootstrap actions a setup runs (IMvxPlugin, IMvxPluginLoader, IMvxPluginManager,
// MvxPluginManager, IMvxBootstrapAction, MvxPluginBootstrapAction<T>, MvxLoaderPluginBootstrapAction<T, P>).
using System;
using System.Collections.Generic;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxPluginManager
    {
        /// <summary>Names the platform plugin that does the work of a plugin loader.</summary>
        void Register(Type loaderType, Type pluginType);

        /// <summary>Loads (once) the platform plugin registered for the loader; false when none is registered.</summary>
        bool EnsurePlatformAdaptionLoaded<TLoader>() where TLoader : IMvxPluginLoader;
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly Dictionary<Type, Type> pluginTypes = new Dictionary<Type, Type>();
        private readonly HashSet<Type> loaded = new HashSet<Type>();

        public void Register(Type loaderType, Type pluginType)
        {
            lock (pluginTypes)
                pluginTypes[loaderType] = pluginType;
        }

        public bool EnsurePlatformAdaptionLoaded<TLoader>() where TLoader : IMvxPluginLoader
        {
            Type pluginType;
            lock (pluginTypes)
            {
                if (loaded.Contains(typeof(TLoader)))
                    return true;
                if (!pluginTypes.TryGetValue(typeof(TLoader), out pluginType))
                    pluginType = FindPlatformPlugin(typeof(TLoader));
                if (pluginType == null)
                {
                    MvxTrace.Trace(MvxTraceLevel.Warning, "mvx", "No platform plugin registered for {0}", typeof(TLoader).FullName);
                    return false;
                }
                loaded.Add(typeof(TLoader));
            }
            ((IMvxPlugin)Mvx.IocConstruct(pluginType)).Load();
            return true;
        }

        /// <summary>A loaded platform assembly's "Plugin" class in a namespace under the loader's.</summary>
        private static Type FindPlatformPlugin(Type loaderType)
        {
            var prefix = loaderType.Namespace + ".";
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var type in types)
                {
                    if (type != null && type.Name == "Plugin" && type.Namespace != null && type.Namespace.StartsWith(prefix)
                        && typeof(IMvxPlugin).IsAssignableFrom(type) && !type.IsAbstract)
                        return type;
                }
            }
            return null;
        }
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    /// <summary>Loads a plugin through its loader's Instance during setup.</summary>
    public class MvxPluginBootstrapAction<TPluginLoader> : IMvxBootstrapAction where TPluginLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            var instance = typeof(TPluginLoader).GetField("Instance")?.GetValue(null)
                           ?? typeof(TPluginLoader).GetProperty("Instance")?.GetValue(null);
            ((IMvxPluginLoader)instance).EnsureLoaded();
        }
    }

    /// <summary>Registers the platform plugin for a loader, then loads it.</summary>
    public class MvxLoaderPluginBootstrapAction<TPluginLoader, TPlugin> : MvxPluginBootstrapAction<TPluginLoader>
        where TPluginLoader : IMvxPluginLoader
        where TPlugin : IMvxPlugin
    {
        public override void Run()
        {
            Mvx.Resolve<IMvxPluginManager>().Register(typeof(TPluginLoader), typeof(TPlugin));
            base.Run();
        }
    }
}
