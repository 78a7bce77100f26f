/*
 * Holds the active main toolbar view model; any holder can replace it.
 */
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Source.Services {

    public interface IActiveToolbarViewModelService {
        MainToolbarViewModel ActiveToolbarViewModel { get; set; }
    }
}
