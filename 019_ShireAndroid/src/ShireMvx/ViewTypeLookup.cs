using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;

namespace Shire.Android.ShireMvx
{
    /// <summary>
    /// Which view shows a view model: the activity, fragment or dialog fragment of the view assembly.
    /// </summary>
    public interface IViewTypeLookup
    {
        /// <summary>
        /// View-model type to activity type, for the views container.
        /// </summary>
        IDictionary<Type, Type> ViewTypeMapping { get; }

        Type GetActivityType(Type viewModelType);

        Type GetFragmentType(Type viewModelType);

        Type GetDialogFragmentType(Type viewModelType);
    }

    /// <summary>
    /// Finds each view's view model as MvvmCross does (the type of its ViewModel property, e.g. the TViewModel of
    /// a generic base), else by name (FooView shows FooViewModel of the view-model assembly). A view model shown
    /// by more than one view of a kind keeps the first found. A view tagged with a form factor (PlatformAttribute)
    /// counts only on that form factor (the device's: IDeviceInformation, registered before the presenter), for its
    /// VMType when it names one.
    /// </summary>
    public class ViewTypeLookup : ViewLookupBase, IViewTypeLookup
    {
        readonly Dictionary<Type, Type> activities = new Dictionary<Type, Type>();
        readonly Dictionary<Type, Type> fragments = new Dictionary<Type, Type>();
        readonly Dictionary<Type, Type> dialogFragments = new Dictionary<Type, Type>();

        public ViewTypeLookup(Assembly viewAssembly, Assembly viewModelAssembly)
            : this(viewAssembly, viewModelAssembly, Mvx.TryResolve<IDeviceInformation>(out var deviceInformation) && deviceInformation.IsTablet)
        {
        }

        public ViewTypeLookup(Assembly viewAssembly, Assembly viewModelAssembly, bool isTablet)
        {
            var viewModelsByName = new Dictionary<string, Type>();
            foreach (var type in LoadableTypes(viewModelAssembly).Where(t => !t.IsAbstract))
            {
                if (!viewModelsByName.ContainsKey(type.Name))
                    viewModelsByName[type.Name] = type;
            }

            foreach (var viewType in LoadableTypes(viewAssembly).Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters))
            {
                Dictionary<Type, Type> map;
                if (typeof(ShireDialogFragment).IsAssignableFrom(viewType))
                    map = dialogFragments;
                else if (typeof(ShireFragment).IsAssignableFrom(viewType))
                    map = fragments;
                else if (typeof(Activity).IsAssignableFrom(viewType) && typeof(IMvxAndroidView).IsAssignableFrom(viewType))
                    map = activities;
                else
                    continue;

                var platform = viewType.GetCustomAttribute<PlatformAttribute>(false);
                if (platform != null && !ShouldRegisterItem(platform, isTablet))
                    continue;
                var viewModelType = platform?.VMType ?? MvxViewModelTypes.ForView(viewType);
                if (viewModelType == null && viewModelsByName.TryGetValue(GetStrippedName(viewType) + ViewModelSuffix, out var byName))
                    viewModelType = byName;
                if (viewModelType != null && !map.ContainsKey(viewModelType))
                    map[viewModelType] = viewType;
            }
        }

        public IDictionary<Type, Type> ViewTypeMapping => activities;

        public Type GetActivityType(Type viewModelType) => Find(activities, viewModelType);

        public Type GetFragmentType(Type viewModelType) => Find(fragments, viewModelType);

        public Type GetDialogFragmentType(Type viewModelType) => Find(dialogFragments, viewModelType);

        static Type Find(Dictionary<Type, Type> map, Type viewModelType)
        {
            return viewModelType != null && map.TryGetValue(viewModelType, out var viewType) ? viewType : null;
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            if (assembly == null)
                return Enumerable.Empty<Type>();
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
