/*
 * Looks up map items for a given type and property name.
 */
using System;
using System.Collections.Generic;

namespace Shire.Core.PropertyDependency.Cache
{
	public interface IDependencyCache<TMapItem>
	{
		IEnumerable<TMapItem> GetDependenciesForTypeAndProperty(Type type, string propertyName);
	}
}
