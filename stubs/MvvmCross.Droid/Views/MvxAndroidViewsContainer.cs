// Stand-in for MvvmCross 5.x MvvmCross.Droid.Views.MvxAndroidViewsContainer (IMvxAndroidViewModelRequestTranslator,
// IMvxAndroidViewModelLoader): the view lookup both ways, the intent for a request (the activity class, the request
// written into the "MvxLaunchData" extra) and the view model of an activity loaded from its intent's request (Init
// with the parameters, Start) or, with none, from the default request for the activity's view-model type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewModelRequestTranslator
    {
        Intent GetIntentFor(MvxViewModelRequest request);
    }

    public interface IMvxAndroidViewModelLoader
    {
        IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint);
    }

    public class MvxAndroidViewsContainer : IMvxViewsContainer, IMvxAndroidViewModelRequestTranslator, IMvxAndroidViewModelLoader
    {
        public const string ExtrasKey = "MvxLaunchData";

        private readonly Context applicationContext;
        private readonly Dictionary<Type, Type> viewTypes = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Type> viewModelTypes = new Dictionary<Type, Type>();

        public MvxAndroidViewsContainer(Context applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public void Add(Type viewModelType, Type viewType)
        {
            lock (viewTypes)
            {
                viewTypes[viewModelType] = viewType;
                viewModelTypes[viewType] = viewModelType;
            }
        }

        public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
        {
            foreach (var pair in viewModelViewLookup)
                Add(pair.Key, pair.Value);
        }

        public Type GetViewType(Type viewModelType)
        {
            lock (viewTypes)
            {
                if (viewModelType != null && viewTypes.TryGetValue(viewModelType, out var viewType))
                    return viewType;
            }
            throw new MvxException("View not found for {0}", viewModelType);
        }

        /// <summary>The view-model type shown by a view class, or null.</summary>
        public Type GetViewModelType(Type viewType)
        {
            lock (viewTypes)
                return viewType != null && viewModelTypes.TryGetValue(viewType, out var viewModelType) ? viewModelType : null;
        }

        public Intent GetIntentFor(MvxViewModelRequest request)
        {
            var viewType = GetViewType(request.ViewModelType);
            var intent = new Intent(applicationContext, viewType);
            // The request goes into the extra as MvxRequestText's line text, where MvvmCross
            // writes it with its navigation serializer; a type name that no longer resolves reads
            // back as null here, so Load falls back to the type hint.
            intent.PutExtra(ExtrasKey, MvxRequestText.Write(request));
            intent.AddFlags(ActivityFlags.NewTask);
            return intent;
        }

        public IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint)
        {
            var text = intent?.GetStringExtra(ExtrasKey);
            var request = text != null ? MvxRequestText.Read(text) : null;
            if (request == null)
            {
                if (viewModelTypeHint == null || viewModelTypeHint.IsInterface || viewModelTypeHint.IsAbstract)
                    throw new MvxException("No view-model request in the intent and no view-model type for it");
                request = MvxViewModelRequest.GetDefaultRequest(viewModelTypeHint);
            }
            return Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, savedState);
        }
    }

    /// <summary>A request as the text of an intent extra: the view-model type, then each parameter, escaped.</summary>
    public static class MvxRequestText
    {
        public static string Write(MvxViewModelRequest request)
        {
            var lines = new List<string> { request.ViewModelType.AssemblyQualifiedName, ((int)(request.RequestedBy?.Type ?? MvxRequestedByType.Unknown)).ToString() };
            foreach (var pair in request.ParameterValues ?? new Dictionary<string, string>())
                lines.Add(Uri.EscapeDataString(pair.Key) + "=" + (pair.Value == null ? string.Empty : "~" + Uri.EscapeDataString(pair.Value)));
            return string.Join("\n", lines);
        }

        public static MvxViewModelRequest Read(string text)
        {
            var lines = text.Split('\n');
            var viewModelType = Type.GetType(lines[0]);
            if (viewModelType == null)
                return null;
            var parameters = new Dictionary<string, string>();
            foreach (var line in lines.Skip(2))
            {
                var split = line.IndexOf('=');
                var value = line.Substring(split + 1);
                parameters[Uri.UnescapeDataString(line.Substring(0, split))] = value.Length == 0 ? null : Uri.UnescapeDataString(value.Substring(1));
            }
            var requestedBy = new MvxRequestedBy((MvxRequestedByType)int.Parse(lines[1]));
            // Presentation values are not carried in the text, so the rebuilt request always has
            // none, unlike a request that goes through the MvvmCross serializer.
            return new MvxViewModelRequest(viewModelType, new MvxBundle(parameters), null, requestedBy);
        }
    }

    /// <summary>The view-model type of a view class: the type of its most derived concrete ViewModel property.</summary>
    public static class MvxViewModelTypes
    {
        public static Type ForView(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                var property = type.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                var propertyType = property?.PropertyType;
                if (propertyType != null && typeof(IMvxViewModel).IsAssignableFrom(propertyType) && !propertyType.IsInterface
                    && !propertyType.IsAbstract && !propertyType.ContainsGenericParameters)
                    return propertyType;
            }
            return null;
        }
    }
}
