/*
 * Declares one asynchronous upgrade step run against a behavior context.
 */
using Wolf.Core.Services.WebView;
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface IUpgradeService
    {
        Task Upgrade(IBehaviorContext context);
    }
}
