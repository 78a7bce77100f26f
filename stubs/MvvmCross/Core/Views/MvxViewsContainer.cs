// Stand-in for MvvmCross 5.x MvvmCross.Core.Views.IMvxViewsContainer / MvxViewsContainer: which view type shows
// which view-model type.
using System;
using System.Collections.Generic;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Core.Views
{
    public interface IMvxViewsContainer
    {
        void Add(Type viewModelType, Type viewType);

        void AddAll(IDictionary<Type, Type> viewModelViewLookup);

        Type GetViewType(Type viewModelType);
    }

    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> bindingMap = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType)
        {
            lock (bindingMap)
                bindingMap[viewModelType] = viewType;
        }

        public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
        {
            foreach (var pair in viewModelViewLookup)
                Add(pair.Key, pair.Value);
        }

        public Type GetViewType(Type viewModelType)
        {
            lock (bindingMap)
            {
                if (viewModelType != null && bindingMap.TryGetValue(viewModelType, out var viewType))
                    return viewType;
            }
            // MvvmCross consults its secondary and last-resort view finders and then throws
            // KeyNotFoundException. This stub throws MvxException at once.
            throw new MvxException("View not found for {0}", viewModelType);
        }
    }
}
