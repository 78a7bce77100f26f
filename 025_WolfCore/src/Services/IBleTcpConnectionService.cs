/*
 * Declares an async prompt for the virtual console address of a TCP BLE device, returning a bool.
 */
using System.Threading.Tasks;
using Pelrenia.Core.Ble.Connection;

namespace Wolf.Core.Services
{
    public interface IBleTcpConnectionService
    {
        Task<bool> PromptForVirtualConsoleAddress(IBleDevice tcpDevice);
    }
}
