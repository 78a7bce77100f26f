/*
 * Declares a per-user FeedFm on/off setting for the current user, with async initialization.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Media.Services
{
    public interface IFeedFmToggleSettingService
    {
        bool FeedFmEnabledForCurrentUser { get; }
        void SetFeedFmToggleSettingForCurrentUser(bool enabled);
        Task InitializeAsync();
    }
}
