/*
 * Is told each view model change by name; ClearCache clears its cache.
 */
using System.Threading.Tasks;

namespace Shire.Core.Services
{
    public interface ILastGoodStateReporter
    {
        Task OnViewModelChanged(string viewModelName);
        void ClearCache();
    }
}
