/*
 * Preloads dashboard web views, including feed and library, and builds their configuration payload
 * as string pairs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.ViewModels.Dashboard {
    public interface IDashboardWebviewCalls {
        Task Preload();
        Task<IDictionary<string, string>> GetWebviewConfigPayload();
        void PreLoadFeedAndLibraryWebviews();
    }
}
