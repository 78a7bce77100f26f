// Stand-in for MvvmCross 5.x MvvmCross.Platform.Mvx: the static entry to the IoC container and to tracing.
using System;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        /// <summary>
        /// The container exists from the first use of Mvx, so registering and resolving work before
        /// any setup runs; in MvvmCross these static calls go through an IoC provider that setup
        /// creates, and they fail before it does.
        /// </summary>
        private static MvxIoCContainer container = new MvxIoCContainer();

        /// <summary>The container in use; a setup starts with a fresh one.</summary>
        public static MvxIoCContainer Container => container;

        public static void ResetContainer()
        {
            container = new MvxIoCContainer();
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => container.RegisterSingleton(typeof(TInterface), instance);

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => container.RegisterSingleton(typeof(TInterface), () => constructor());

        public static void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => container.RegisterType(typeof(TFrom), typeof(TTo));

        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => container.RegisterType(typeof(TInterface), () => constructor());

        public static void RegisterType(Type tFrom, Type tTo)
            => container.RegisterType(tFrom, tTo);

        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => container.RegisterSingleton(typeof(TInterface), container.IocConstruct(typeof(TType)));

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => container.RegisterSingleton(typeof(TInterface), () => container.IocConstruct(typeof(TType)));

        public static void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => container.RegisterSingleton(typeof(TInterface), () => constructor());

        public static bool CanResolve<T>() where T : class => container.CanResolve(typeof(T));

        public static T Resolve<T>() where T : class => (T)container.Resolve(typeof(T));

        public static object Resolve(Type type) => container.Resolve(type);

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            if (container.TryResolve(typeof(T), out var value) && value is T typed)
            {
                resolved = typed;
                return true;
            }
            resolved = null;
            return false;
        }

        public static bool TryResolve(Type type, out object resolved) => container.TryResolve(type, out resolved);

        public static T GetSingleton<T>() where T : class => (T)container.GetSingleton(typeof(T));

        public static T Create<T>() where T : class => (T)container.Create(typeof(T));

        public static T IocConstruct<T>() where T : class => (T)container.IocConstruct(typeof(T));

        public static object IocConstruct(Type type) => container.IocConstruct(type);

        public static void Trace(string message, params object[] args)
            => MvxTrace.Trace(MvxTraceLevel.Diagnostic, "mvx", message, args);

        public static void Warning(string message, params object[] args)
            => MvxTrace.Trace(MvxTraceLevel.Warning, "mvx", message, args);

        public static void Error(string message, params object[] args)
            => MvxTrace.Trace(MvxTraceLevel.Error, "mvx", message, args);
    }
}
