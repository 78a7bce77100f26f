/*
 * Disconnects the BLE console service the container resolves, passing false to Disconnect, and
 * returns that call's result. It returns true when no service resolves or when resolving or
 * disconnecting throws.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services.Update.Ble;

namespace Wolf.Core.Services
{
    public class BleMachineDisconnect : IBleMachineDisconnect
    {
        public async Task<bool> DisconnectFromCurrentBleMachine()
        {
            try
            {
                if (Mvx.TryResolve(out IBleConsoleService bleConsoleService))
                {
                     return await bleConsoleService.Disconnect(false);
                }
            }
            catch (Exception)
            {
                //app might be backgrounded
            }
            return true;
        }
    }
}
