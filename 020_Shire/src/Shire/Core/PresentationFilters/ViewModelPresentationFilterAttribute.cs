/*
 * Defines an attribute, allowed only on classes, that records the view model types passed to its
 * constructor.
 */
using System;

namespace Shire.Core.PresentationFilters
{
	[AttributeUsage (AttributeTargets.Class)]
	public class ViewModelPresentationFilterAttribute : Attribute
	{
		public ViewModelPresentationFilterAttribute (params Type[] viewModelTypes)
		{
			// The params array is stored as given; written with no arguments, it is empty.
			ViewModelTypes = viewModelTypes;
		}

		public Type[] ViewModelTypes { get; }
	}
}
