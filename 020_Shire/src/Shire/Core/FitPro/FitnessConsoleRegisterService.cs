/*
 * Registers the connected fitness console as user equipment through the fenreVio API, and returns
 * true only when CreateOrUpdate finishes without throwing. Three checks run in order before any
 * API call: missing console info, a non-connected console, then no logged-in user. Each failed
 * check logs a trace and returns false.
 */
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Console;
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using Refit;
using Shire.Core.FitPro.Console;
using Shire.Core.Extensions;

namespace Shire.Core.FitPro
{
    public class FitnessConsoleRegisterService : IFitnessConsoleRegisterService
    {
        public async Task<bool> Register(IFitnessConsole console, IFenrevioApiService fenrevioApi)
        {
            if (console?.ConsoleInfo == null)
            {
                Log.Trace("UserEquipment", "Could not create user equipment, console was null.");
                return false;
            }

            if (console.IsNonconnectedConsole())
            {
                Log.Trace("UserEquipment", "Do not register NonConnected Devices.");
                return false;
            }

            if (!fenrevioApi.HasLoggedInUser)
            {
                Log.Trace("UserEquipment", "Could not create user equipment, user is not logged in.");
                return false;
            }

            var consoleInfo = ConsoleInfoFromJson.ConsoleInfoToConsoleInfoJson(console.ConsoleInfo);
            // MachineId comes from the brainboard serial number and SoftwareNumber from the part
            // number, next to the console info converted to its JSON form.
            var userEquipment = new UserEquipment() {MachineId = console.ConsoleInfo.BrainboardSerialNumber,  SoftwareNumber = console.ConsoleInfo.PartNumber, ConsoleInfo = consoleInfo };
            // Only ConnectivityException and ApiException are caught and reported as false; any
            // other exception thrown by CreateOrUpdate reaches the caller.
            try
            {
                await userEquipment.CreateOrUpdate(fenrevioApi);
                return true;
            }
            catch (ConnectivityException)
            {
                Log.Trace("UserEquipment", "Could not create user equipment, internet was lost");
            }
            catch (ApiException apiException)
            {
                Log.Trace("UserEquipment", "Unable to add user equipment due to: " + apiException.Message);
            }

            return false;
        }
    }
}
