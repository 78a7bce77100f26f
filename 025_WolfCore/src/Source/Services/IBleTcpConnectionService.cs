/*
 * Declares one async prompt for a TCP device's virtual console address that returns a bool.
 */
using System.Threading.Tasks;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;

namespace Wolf.Core.Source.Services
{
    public interface IBleTcpConnectionService
    {
        Task<bool> PromptForVirtualConsoleAddress(IDevice tcpDevice);
    }

}
