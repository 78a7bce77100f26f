/*
 * Registers a console as user equipment for the logged-in account and returns true only when the
 * create-or-update call completes. It returns false without calling the API when the console or
 * its ConsoleInfo is null, when the console is nonconnected, or when no user is logged in, checked
 * in that order. Connectivity and API errors are logged and turned into false; any other exception
 * reaches the caller.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using Refit;
using Shire.Core.Extensions;

namespace Shire.Core.FitPro
{
    /// <summary>
    /// Service class to take a FitProConsole, and register it with the current account
    /// </summary>
    public class FitProConsoleRegisterService : FenreVioProConsoleRegisterService
    {
        public async Task<bool> Register(
            Console.FenreVioProConsole console,
            IFenrevioApiService fenrevioApi)
        {
            // The ?. operator sends both a null console and a null ConsoleInfo down this branch,
            // so the later steps may dereference ConsoleInfo freely.
            if (console?.ConsoleInfo == null)
            {
                fenreVio.Logger.Log.Trace("UserEquipment",
                    "Could not create user equipment, console was null.");
                return false;
            }

            if (console.IsNonconnectedConsole())
            {
                fenreVio.Logger.Log.Trace("UserEquipment",
                    "Do not register NonConnected Devices.");
                return false;
            }

            if (!fenrevioApi.HasLoggedInUser)
            {
                fenreVio.Logger.Log.Trace("UserEquipment",
                    "Could not create user equipment, user is not logged in.");
                return false;
            }

            bool success;

            // NOTE: Workaround to convert contoleInfo to the object UserEquipments checks
            var jsonCompatibleConsoleInfo = Console.ConsoleInfoFromJson.ConsoleInfoToConsoleInfoJson(console.ConsoleInfo);

            var userEquipment = new UserEquipment
            {
                MachineId = console.ConsoleInfo.BrainboardSerialNumber,
                SoftwareNumber = console.ConsoleInfo.PartNumber,
                ConsoleInfo = jsonCompatibleConsoleInfo
            };

            try
            {
                await userEquipment.CreateOrUpdate(fenrevioApi);
                success = true;
            }
            catch (ConnectivityException)
            {
                fenreVio.Logger.Log.Trace("UserEquipment", $"Could not create user equipment, internet was lost");
                success = false;
            }
            catch (ApiException e)
            {
                fenreVio.Logger.Log.Trace("UserEquipment", $"Unable to add user equipment due to: {e.Message}");
                success = false;
            }

            return success;
        }
    }
}
