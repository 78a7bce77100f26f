/*
 * Declares a login view model that adds nothing to its base class.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core;
using Shire.Core.PropertyDependency.Attributes;

#nullable enable
namespace Wolf.Core.ViewModels.Login
{
	public class LoginViewModel : BaseViewModel
	{
	}
}
