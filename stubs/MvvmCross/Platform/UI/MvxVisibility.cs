// Stand-in for MvvmCross 5.x MvvmCross.Platform.UI visibility: MvxVisibility and IMvxNativeVisibility (which the
// platform's visibility plugin registers to turn it into the native value).
namespace MvvmCross.Platform.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }

    public interface IMvxNativeVisibility
    {
        object ToNative(MvxVisibility visibility);
    }
}
