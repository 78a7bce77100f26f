/*
 * Disconnects from the current BLE machine asynchronously and returns a bool.
 */
using Shire.Core.Ble.Connection;
using System.Threading.Tasks;

namespace Shire.Core.Services.Update.Ble
{
    public interface IBleMachineDisconnect
    {
        Task<bool> DisconnectFromCurrentBleMachine();
    }
}
