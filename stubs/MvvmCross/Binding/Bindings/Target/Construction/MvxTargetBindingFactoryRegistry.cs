// Stand-in for MvvmCross 5.x MvvmCross.Binding.Bindings.Target.Construction: the registry of named target-binding
// factories (IMvxTargetBindingFactoryRegistry, MvxTargetBindingFactoryRegistry, RegisterCustomBindingFactory,
// RegisterPropertyInfoBindingFactory).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(Type targetType, string targetName, Func<object, IMvxTargetBinding> factory);
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> factories
            = new Dictionary<(Type, string), Func<object, IMvxTargetBinding>>();

        public void RegisterFactory(Type targetType, string targetName, Func<object, IMvxTargetBinding> factory)
        {
            factories[(targetType, targetName)] = factory;
        }

        /// <summary>The factory for the name registered for the target's type or its nearest base type or interface.</summary>
        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            // Only registered factories are searched here, so a name with none gives null, unlike
            // MvvmCross's registry, which then tries a reflection-based binding on the target's
            // member; in this stub that fallback is done in MvxTargetBindings.Create.
            if (target == null)
                return null;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                if (factories.TryGetValue((type, targetName), out var factory))
                    return factory(target);
            }
            foreach (var type in target.GetType().GetInterfaces())
            {
                if (factories.TryGetValue((type, targetName), out var factory))
                    return factory(target);
            }
            return null;
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName,
            Func<TView, IMvxTargetBinding> creator) where TView : class
        {
            registry.RegisterFactory(typeof(TView), customName, target => creator((TView)target));
        }

        /// <summary>Binds the named property of the target type through a binding type built from (target, property).</summary>
        public static void RegisterPropertyInfoBindingFactory(this IMvxTargetBindingFactoryRegistry registry, Type bindingType, Type targetType,
            string targetName)
        {
            registry.RegisterFactory(targetType, targetName, target =>
            {
                var property = target.GetType().GetProperty(targetName, BindingFlags.Public | BindingFlags.Instance);
                return (IMvxTargetBinding)Activator.CreateInstance(bindingType, target, property);
            });
        }
    }
}
