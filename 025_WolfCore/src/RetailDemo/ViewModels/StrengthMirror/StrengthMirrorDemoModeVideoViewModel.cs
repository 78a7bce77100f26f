using MvvmCross.Core.ViewModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.RetailDemo.ViewModels.StrengthMirror
{
	/// <summary>
	/// Adds nothing to its base; it gives navigation a distinct Strength Mirror type.
	/// </summary>
	public class StrengthMirrorDemoModeVideoViewModel
		: DemoModeVideoViewModel
	{
	}
}
