
namespace Wolf.Core.ViewModels.LaunchScreen
{
    /// <summary>
    /// No launch behaviour of its own beyond LaunchScreenViewModel.
    /// </summary>
    public class StrengthMirrorLaunchScreenViewModel : LaunchScreenViewModel
    {
    }
}
