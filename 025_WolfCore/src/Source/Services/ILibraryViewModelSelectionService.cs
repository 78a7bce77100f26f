/*
 * Returns the type, not an instance, of the library view model to use.
 */
using System;

namespace Wolf.Core.Source.Services {

    public interface ILibraryViewModelSelectionService {
        Type VmToUse();
    }
}
