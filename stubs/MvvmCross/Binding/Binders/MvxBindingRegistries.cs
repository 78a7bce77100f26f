// Stand-in for MvvmCross 5.x MvvmCross.Binding.Binders: value converters found by name (IMvxValueConverterLookup,
// MvxValueConverterRegistry, filled from assemblies: a converter class is known by its name less the
// "ValueConverter"/"Converter" ending, and also less an "Mvx" prefix, unless [MvxUnconventional]), the default target name of a view type
// (IMvxBindingNameLookup, MvxBindingNameRegistry), and MvxBindingBuilder that registers them in IoC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Binding.Binders
{
    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterLookup, IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

        public IMvxValueConverter Find(string converterName)
        {
            lock (converters)
                return converterName != null && converters.TryGetValue(converterName, out var converter) ? converter : null;
        }

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (converters)
                converters[name] = converter;
        }

        public void Fill(IEnumerable<Assembly> assemblies)
        {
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
                foreach (var type in types)
                {
                    if (!typeof(IMvxValueConverter).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition
                        || type.GetCustomAttribute<MvxUnconventionalAttribute>(true) != null || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    var name = ConverterName(type);
                    var converter = (IMvxValueConverter)Activator.CreateInstance(type);
                    AddOrOverwrite(name, converter);
                    // MvvmCross's own converters are also known without their "Mvx" prefix ("Visibility").
                    if (name.StartsWith("Mvx", StringComparison.Ordinal) && name.Length > 3)
                        AddOrOverwrite(name.Substring(3), converter);
                }
            }
        }

        private static string ConverterName(Type type)
        {
            var name = type.Name;
            foreach (var ending in new[] { "ValueConverter", "Converter" })
            {
                if (name.EndsWith(ending, StringComparison.Ordinal))
                    return name.Substring(0, name.Length - ending.Length);
            }
            return name;
        }
    }

    public interface IMvxBindingNameLookup
    {
        string DefaultFor(Type type);
    }

    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);
    }

    public class MvxBindingNameRegistry : IMvxBindingNameLookup, IMvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> names = new Dictionary<Type, string>();

        /// <summary>The name registered for the type or its nearest base type or interface.</summary>
        public string DefaultFor(Type type)
        {
            lock (names)
            {
                for (var t = type; t != null; t = t.BaseType)
                {
                    if (names.TryGetValue(t, out var name))
                        return name;
                }
                foreach (var parent in type.GetInterfaces())
                {
                    if (names.TryGetValue(parent, out var name))
                        return name;
                }
            }
            return null;
        }

        public void AddOrOverwrite(Type type, string name)
        {
            lock (names)
                names[type] = name;
        }
    }

    /// <summary>Registers the binding registries in IoC; the platform setup then fills them.</summary>
    public class MvxBindingBuilder
    {
        /// <summary>
        /// Registers only the target-factory, value-converter and binding-name registries, while
        /// the MvvmCross builder also registers the binding parsers, the source-binding factories
        /// and the other binding services.
        /// </summary>
        public virtual void DoRegistration()
        {
            var targetFactories = new MvxTargetBindingFactoryRegistry();
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targetFactories);
            Mvx.RegisterSingleton<IMvxTargetBindingFactory>(targetFactories);

            var converters = new MvxValueConverterRegistry();
            Mvx.RegisterSingleton<IMvxValueConverterLookup>(converters);
            Mvx.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            Mvx.RegisterSingleton(converters);

            var names = new MvxBindingNameRegistry();
            Mvx.RegisterSingleton<IMvxBindingNameLookup>(names);
            Mvx.RegisterSingleton<IMvxBindingNameRegistry>(names);
        }
    }
}
