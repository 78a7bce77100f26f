// Stand-in for MvvmCross 5.x MvvmCross.Core.Views.IMvxView: a view and its view model.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }
}
