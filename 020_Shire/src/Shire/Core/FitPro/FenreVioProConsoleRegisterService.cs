/*
 * Registers a console through the given API service and answers a bool result.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using Shire.Core.FitPro.Console;

namespace Shire.Core.FitPro
{
    public interface FenreVioProConsoleRegisterService
    {
        Task<bool> Register(FenreVioProConsole console, IFenrevioApiService fenrevioApi);
    }
}
