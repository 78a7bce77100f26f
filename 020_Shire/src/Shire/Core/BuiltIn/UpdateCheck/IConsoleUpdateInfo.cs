/*
 * Generates or loads the console's UpdateInfo, exposes it, and sets its UpdatePool.
 */
using System.Threading.Tasks;

namespace Shire.Core.BuiltIn.UpdateCheck
{
    public interface IConsoleUpdateInfo
    {
        Task GenerateInfo();
        Task<bool> LoadInfo();
        UpdateInfo UpdateInfo { get; }

        Task SetUpdatePool(UpdatePool pool);
    }
}
