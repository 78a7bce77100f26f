/*
 * Registers override resolver types, then looks up the resolver type for a given type.
 */
using System;
using System.Collections.Generic;

namespace Shire.Core.ViewModelResolvers
{
    public interface IViewModelOverrideResolverCache
    {
        void RegisterViewModelOverrideResolvers(IEnumerable<Type> types);
        Type RetrieveViewModelOverrideResolverForType(Type type);
    }
}
