using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Wolf.Core.DemoMode
{
    /// <summary>
    /// The app's demo mode, over the demo-mode services it is given: the one in demo mode answers; entering picks
    /// one through the selector (which may ask to download an update first). With no service given, the device
    /// is never in demo mode and cannot enter it.
    /// </summary>
    public class DemoModeService : IDemoModeService
    {
        private readonly IList<IDemoModeService> services;
        private readonly DemoModeServiceSelector selector;

        public DemoModeService(IEnumerable<IDemoModeService> services, DemoModeServiceSelector.IDelegate selectorDelegate)
        {
            this.services = services.ToList();
            selector = new DemoModeServiceSelector(this.services, selectorDelegate);
        }

        public string Id => selector.Current?.Id;
        public bool IsInDemoMode => selector.Current != null;
        public bool RequiresDownload => services.Where(s => s.CanEnterDemoMode()).All(s => s.RequiresDownload) && services.Any(s => s.CanEnterDemoMode());
        public bool CanEnterDemoMode() => services.Any(s => s.CanEnterDemoMode());

        public async Task EnterDemoModeAsync()
        {
            var service = await selector.SelectAsync();
            if (service != null)
                await service.EnterDemoModeAsync();
        }

        public void ResumeDemoMode() => selector.Current?.ResumeDemoMode();
        public Task ExitDemoModeAsync() => selector.Current?.ExitDemoModeAsync() ?? Task.CompletedTask;
        public void ForceExitDemoMode() => selector.Current?.ForceExitDemoMode();
        public bool CanDeleteAssets() => services.Any(s => s.CanDeleteAssets());

        public void DeleteAllAssets()
        {
            foreach (var service in services.Where(s => s.CanDeleteAssets()))
                service.DeleteAllAssets();
        }

        public void DemoWorkoutCompleted() => selector.Current?.DemoWorkoutCompleted();
    }
}
