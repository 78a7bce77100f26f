/*
 * Lets callers await the end of startup, which FinishedStartUp signals.
 */
using System.Threading.Tasks;

namespace Shire.Core.Services
{
    public interface IAppFinishedStartup
    {
        Task WaitForStartUpToComplete();

        void FinishedStartUp();
    }
}
