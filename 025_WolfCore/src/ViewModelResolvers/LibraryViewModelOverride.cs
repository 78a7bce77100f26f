/*
 * Leaves the choice of library view model entirely to the selection service, replacing the
 * requested type with whatever VmToUse returns.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.Source.Services;
using Wolf.Core.ViewModels.Library;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(LibraryAthenaeumViewModel))]
    public class LibraryViewModelOverride : IViewModelOverride
    {
        private readonly ILibraryViewModelSelectionService libraryViewModelSelectionService;

        public LibraryViewModelOverride(ILibraryViewModelSelectionService libraryViewModelSelectionService)
        {
            this.libraryViewModelSelectionService = libraryViewModelSelectionService;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            // No other part of the request is changed, so parameters and presentation values pass
            // through as given.
            request.ViewModelType = libraryViewModelSelectionService.VmToUse();
            return request;
        }
    }
}
