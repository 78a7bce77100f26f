// Stand-in for MvvmCross 5.x MvvmCross.Platform.IoC: the IoC container behind the static Mvx class
// (singletons, lazy singletons built once, type registrations, constructor injection).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Platform.IoC
{
    public class MvxIoCContainer
    {
        private interface IResolver
        {
            bool IsSingleton { get; }
            object Resolve();
        }

        private sealed class SingletonResolver : IResolver
        {
            private readonly object instance;
            public SingletonResolver(object instance) { this.instance = instance; }
            public bool IsSingleton => true;
            public object Resolve() => instance;
        }

        /// <summary>Built on first resolve, once; a failed build is tried again on the next resolve.</summary>
        private sealed class LazySingletonResolver : IResolver
        {
            private readonly Func<object> constructor;
            private readonly object buildLock = new object();
            private object instance;
            private bool constructing;

            public LazySingletonResolver(Func<object> constructor) { this.constructor = constructor; }
            public bool IsSingleton => true;

            public object Resolve()
            {
                lock (buildLock)
                {
                    if (instance != null)
                        return instance;
                    if (constructing)
                        throw new MvxIoCResolveException("Circular reference while building a lazy singleton");
                    constructing = true;
                    try
                    {
                        instance = constructor();
                    }
                    finally
                    {
                        constructing = false;
                    }
                    return instance;
                }
            }
        }

        private sealed class ConstructingResolver : IResolver
        {
            private readonly Func<object> constructor;
            public ConstructingResolver(Func<object> constructor) { this.constructor = constructor; }
            public bool IsSingleton => false;
            public object Resolve() => constructor();
        }

        private readonly Dictionary<Type, IResolver> resolvers = new Dictionary<Type, IResolver>();
        private readonly object lockObject = new object();

        public void RegisterSingleton(Type type, object instance)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            Set(type, new SingletonResolver(instance));
        }

        public void RegisterSingleton(Type type, Func<object> constructor)
        {
            Set(type, new LazySingletonResolver(constructor));
        }

        public void RegisterType(Type type, Func<object> constructor)
        {
            Set(type, new ConstructingResolver(constructor));
        }

        public void RegisterType(Type type, Type implementation)
        {
            Set(type, new ConstructingResolver(() => IocConstruct(implementation)));
        }

        public bool CanResolve(Type type)
        {
            lock (lockObject)
                return resolvers.ContainsKey(type);
        }

        public bool TryResolve(Type type, out object resolved)
        {
            IResolver resolver;
            lock (lockObject)
            {
                if (!resolvers.TryGetValue(type, out resolver))
                {
                    resolved = null;
                    return false;
                }
            }
            resolved = resolver.Resolve();
            return resolved != null;
        }

        public object Resolve(Type type)
        {
            if (!TryResolve(type, out var resolved))
                throw new MvxIoCResolveException("Failed to resolve type {0}", type.FullName);
            return resolved;
        }

        public object GetSingleton(Type type)
        {
            IResolver resolver;
            lock (lockObject)
                resolvers.TryGetValue(type, out resolver);
            if (resolver == null || !resolver.IsSingleton)
                throw new MvxIoCResolveException("No singleton registered for type {0}", type.FullName);
            return resolver.Resolve();
        }

        /// <summary>A new instance from a type registration (not a singleton).</summary>
        public object Create(Type type)
        {
            IResolver resolver;
            lock (lockObject)
                resolvers.TryGetValue(type, out resolver);
            if (resolver == null || resolver.IsSingleton)
                throw new MvxIoCResolveException("No type registration for {0}", type.FullName);
            return resolver.Resolve();
        }

        /// <summary>
        /// Builds the type through its constructor with the most parameters that can all be
        /// resolved (registered types, or parameters with a default value).
        /// </summary>
        public object IocConstruct(Type type)
        {
            // MvvmCross 5.x uses only the first public constructor. This stub orders constructors
            // by parameter count and takes the first whose parameters all resolve or have
            // defaults.
            var constructors = type.GetTypeInfo().DeclaredConstructors
                .Where(c => c.IsPublic && !c.IsStatic)
                .OrderByDescending(c => c.GetParameters().Length)
                .ToList();
            if (constructors.Count == 0)
                throw new MvxIoCResolveException("No public constructor for type {0}", type.FullName);

            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                    continue;

                var arguments = new object[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                {
                    var parameter = parameters[i];
                    if (TryResolve(parameter.ParameterType, out var argument))
                        arguments[i] = argument;
                    else if (parameter.HasDefaultValue)
                        arguments[i] = parameter.DefaultValue;
                    else
                        throw new MvxIoCResolveException("Failed to resolve parameter {0} of type {1} when constructing {2}",
                            parameter.Name, parameter.ParameterType.Name, type.FullName);
                }

                // MvvmCross 5.x wraps a constructor's TargetInvocationException in
                // MvxIoCResolveException. Here the inner exception is rethrown with its own stack
                // trace.
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    // The constructor's own exception, as thrown.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }

            var missing = string.Join(", ", constructors[0].GetParameters()
                .Where(p => !CanResolve(p.ParameterType) && !p.HasDefaultValue)
                .Select(p => p.ParameterType.Name));
            throw new MvxIoCResolveException("Failed to construct {0}: cannot resolve {1}", type.FullName, missing);
        }

        private void Set(Type type, IResolver resolver)
        {
            lock (lockObject)
                resolvers[type] = resolver;
        }
    }
}
