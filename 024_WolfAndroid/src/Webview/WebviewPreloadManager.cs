/*
 * Maps view-model types to preloader classes by scanning an assembly for attributes, and caches
 * one preloader instance per class. When a view model is shown or closed, its preloaders are found
 * by exact type, built on first use through Mvx's IoC, and run on the thread pool without being
 * awaited. Failures in building or running them are logged and never reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Core;
using Wolf.Core.Webview;

namespace Wolf.Android
{
    /// <summary>
    /// Finds the core's web-view preloaders (classes marked [WebviewPreloader(typeof(SomeViewModel))]), registers
    /// them, and runs the ones of a view model when the presenter opens or closes it.
    /// </summary>
    public static class WebviewPreloadManager
    {
        private const string Tag = "WebviewPreload";

        /// <summary>
        /// Maps each view-model type to the preloader classes marked for it. It is read and written
        /// only under a lock on itself.
        /// </summary>
        private static readonly Dictionary<Type, List<Type>> preloadersByViewModel = new Dictionary<Type, List<Type>>();

        // One instance of each preloader, made when first needed (its services are registered later in the start).
        private static readonly Dictionary<Type, IWebviewPreloader> instances = new Dictionary<Type, IWebviewPreloader>();

        public static void RegisterPreloaders()
        {
            var preloaders = typeof(BasePreloadManager).GetTypeInfo().Assembly.GetTypes()
                .Where(type => typeof(IWebviewPreloader).IsAssignableFrom(type) && type.GetTypeInfo().IsClass && !type.GetTypeInfo().IsAbstract);

            lock (preloadersByViewModel)
            {
                // Clearing first makes a repeated call replace the map rather than add duplicates.
                // A class with two attributes is listed under both view models.
                preloadersByViewModel.Clear();
                foreach (var preloader in preloaders)
                {
                    foreach (var attribute in preloader.GetTypeInfo().GetCustomAttributes<WebviewPreloaderAttribute>())
                    {
                        if (!preloadersByViewModel.TryGetValue(attribute.ViewModelType, out var list))
                            preloadersByViewModel[attribute.ViewModelType] = list = new List<Type>();
                        list.Add(preloader);
                    }
                }
            }
        }

        public static void Preload(MvxViewModelRequest request)
        {
            // A null request, or a view model with no preloaders, yields an empty list, so nothing
            // runs.
            foreach (var preloader in PreloadersOf(request?.ViewModelType))
                Run(() => preloader.DoPreload(request));
        }

        public static void Close(IMvxViewModel viewModel)
        {
            // Only Shire view models reach DoClose; others are ignored. The lookup uses the
            // runtime type, so a subclass of a registered view model finds no preloaders.
            if (!(viewModel is ShireBaseViewModel shireViewModel))
                return;
            foreach (var preloader in PreloadersOf(viewModel.GetType()))
                Run(() => preloader.DoClose(shireViewModel));
        }

        private static List<IWebviewPreloader> PreloadersOf(Type viewModelType)
        {
            List<Type> types;
            lock (preloadersByViewModel)
            {
                if (viewModelType == null || !preloadersByViewModel.TryGetValue(viewModelType, out types))
                    return new List<IWebviewPreloader>();
                // The list is copied so that construction can happen outside this lock.
                types = types.ToList();
            }
            var result = new List<IWebviewPreloader>();
            foreach (var type in types)
            {
                try
                {
                    lock (instances)
                    {
                        if (!instances.TryGetValue(type, out var instance))
                            instances[type] = instance = (IWebviewPreloader)Mvx.IocConstruct(type);
                        result.Add(instance);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, $"Preloader {type.Name} could not be made: {ex.Message}", ex);
                }
            }
            return result;
        }

        private static void Run(Func<Task> preload)
        {
            // The caller returns at once. Because preload() is invoked inside the task, even an
            // exception thrown before its first await is caught and logged.
            Task.Run(async () =>
            {
                try
                {
                    await preload().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, $"Preload failed: {ex.Message}", ex);
                }
            });
        }
    }
}
