using System.Threading.Tasks;
using fenreVio.Api;
using Pelrenia.Core.Console;

namespace Shire.Core.FitPro
{
    /// <summary>
    /// Registers a connected console with the user's account; true when the console is registered.
    /// </summary>
    public interface IFitnessConsoleRegisterService
    {
        Task<bool> Register(IFitnessConsole console, IFenrevioApiService fenrevioApi);
    }
}
