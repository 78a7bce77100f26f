/*
 * Builds the ViewModelNotifyChangedContainer of one type's property dependencies.
 */
using System;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
	public interface IViewModelPropertyChangedRetriever
	{
		ViewModelNotifyChangedContainer RetrievePropertyDependenciesForType(Type type);
	}
}
