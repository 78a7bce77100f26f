/*
 * Filters navigation requests. Before a view model is shown, it asks the cache for an overrider
 * type registered for that view model, resolves it from the MvvmCross container and lets it
 * rewrite the request. If no type is registered, or the resolved object is not an
 * IViewModelOverride, the request passes through unchanged.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using Shire.Core.PresentationFilters;

namespace Shire.Core.ViewModelResolvers
{
    public class ViewModelOverrideResolver : BaseViewModelPresentationFilter
    {
        readonly IViewModelOverrideResolverCache cache;

        public ViewModelOverrideResolver(IViewModelOverrideResolverCache cache)
        {
            this.cache = cache;
        }

        public override MvxViewModelRequest OnShowing(MvxViewModelRequest request)
        {
            var overriderType = GetOverriderType(request.ViewModelType);
            if (overriderType != null)
            {
                var overrider = Mvx.Resolve(overriderType) as IViewModelOverride;
                if (overrider != null)
                {
                    return overrider.OverrideRequest(request);
                }
            }

            return request;
        }

        private Type GetOverriderType(Type requestedViewModel)
        {
            return cache.RetrieveViewModelOverrideResolverForType(requestedViewModel);
        }
    }
}
