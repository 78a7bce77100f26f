/*
 * Returns the notify-changed container held for a given type.
 */
using System;

namespace Shire.Core.PropertyDependency.Cache
{
	public interface IViewModelNotifyChangedCache
	{
		ViewModelNotifyChangedContainer GetNotifyChangedObjects(Type type);
	}
}
