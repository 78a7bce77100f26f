// Stand-in for MvvmCross 5.x MvvmCross.Platform.Core.IMvxApplicable: something that is applied once built
// (a binding set).
namespace MvvmCross.Platform.Core
{
    public interface IMvxApplicable
    {
        void Apply();
    }
}
