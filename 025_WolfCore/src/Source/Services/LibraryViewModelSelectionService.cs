/*
 * Chooses which library view model type to open. It opens the upgrade selection screen or the
 * athenaeum library, based on two flags from the injected service, and it reports the upgrade
 * redirect to analytics.
 */
using System;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.Source.Services
{
    public class LibraryViewModelSelectionService : ILibraryViewModelSelectionService
    {
        private readonly IVelleNiaService velleNiaService;
        private readonly IWolfAnalytics analytics;

        public LibraryViewModelSelectionService(IVelleNiaService velleNiaService, IWolfAnalytics analytics)
        {
            this.velleNiaService = velleNiaService;
            this.analytics = analytics;
        }

        public Type VmToUse()
        {
            // A missing service counts as no access and no upgrade path, and that leads to the
            // library view model.
            bool userHasAccess = velleNiaService?.AllowAccessToAthenaeum() ?? false;
            bool shouldNavigateToUpgradeScreen = velleNiaService?.ShouldNavigateToUpgradePath() ?? false;
            
            // Redirects only when an upgrade path is wanted and access is denied. Every other
            // combination, such as access granted with the upgrade flag set, opens the library.
            if (shouldNavigateToUpgradeScreen && !userHasAccess)
            {
                analytics?.NavigateToVelleNiaUpgradeFromLibrary(false);
                return typeof(PFUpgradeSelectViewModel);
            }

            return typeof(LibraryAthenaeumViewModel);
        }
    }
}
