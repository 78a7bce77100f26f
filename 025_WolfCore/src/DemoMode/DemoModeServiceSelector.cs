using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Wolf.Core.DemoMode
{
    /// <summary>
    /// Chooses the demo mode service to use: the one already in demo mode, else the first that can
    /// enter it without a download, else - once the delegate's prompt to update is accepted - the
    /// first that needs a download.
    /// </summary>
    public class DemoModeServiceSelector
    {
        public interface IDelegate
        {
            Task<bool> PromptToUpdate();
        }

        private readonly IList<IDemoModeService> services;
        private readonly IDelegate selectorDelegate;

        public DemoModeServiceSelector(IEnumerable<IDemoModeService> services, IDelegate selectorDelegate)
        {
            this.services = services.ToList();
            this.selectorDelegate = selectorDelegate;
        }

        public IDemoModeService Current => services.FirstOrDefault(s => s.IsInDemoMode);

        /// <summary>
        /// Returns null when no service can enter demo mode or the update is declined.
        /// </summary>
        public async Task<IDemoModeService> SelectAsync()
        {
            var current = Current;
            if (current != null)
                return current;

            var candidates = services.Where(s => s.CanEnterDemoMode()).ToList();
            var ready = candidates.FirstOrDefault(s => !s.RequiresDownload);
            if (ready != null)
                return ready;

            var needsDownload = candidates.FirstOrDefault();
            if (needsDownload != null && await selectorDelegate.PromptToUpdate())
                return needsDownload;

            return null;
        }
    }
}
