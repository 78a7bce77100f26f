/*
 * Answers an IPC request with the current console state as a number from EruConsoleState. The live
 * state is read from ICurrentConsoleService only when MvvmCross is set up, and any failure there
 * yields UNKNOWN. The state is mapped to the wire enum and serialized. An error text is added
 * whenever the source state is UNKNOWN. Request data is ignored.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Preferences;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Android.Ipc;
using Shire.Core.Services;
using Pelrenia.Core.Console;

namespace Wolf.Android.Ipc.Methods
{
    [IpcMethod]
    public class GetConsoleState : BaseIpcMethod
    {
        private readonly ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
        /// <summary>
        /// Read once at static initialization. The process is to be ended after answering only if
        /// the app was not alive then.
        /// </summary>
        private static bool appIsAlive = Setup.AppIsAlive;

        public override bool ShouldKillProcessWhenDone => !appIsAlive;

        public GetConsoleState(IpcObject ipcObject) : base(ipcObject)
        {
        }

        protected override bool DeserializeDataJson(string json)
        {
            return true;
        }

        /// <summary>
        /// These numbers are the values sent. Values 16 to 19 are not used, and PAUSE_OVERRIDE is
        /// 20.
        /// </summary>
        protected enum EruConsoleState
        {
            UNKNOWN = 0,
            IDLE = 1,
            RUNNING = 2,
            PAUSE = 3,
            RESULTS = 4,
            DEBUG = 5,
            LOG = 6,
            MAINTENANCE = 7,
            DMK = 8,
            DEMO = 9,
            WARM_UP = 10,
            COOL_DOWN = 11,
            SLEEP = 12,
            RESUME = 13,
            LOCKED = 14,
            ERROR = 15,
            PAUSE_OVERRIDE = 20,
        }

        /// <summary>
        /// No source state maps to DEBUG, LOG or MAINTENANCE. Any state without a case, UNKNOWN
        /// included, becomes UNKNOWN.
        /// </summary>
        protected static EruConsoleState EruConsoleStateExtension(ConsoleState consoleState)
        {
            switch (consoleState)
            {
                case ConsoleState.Idle: return EruConsoleState.IDLE;
                case ConsoleState.RUNNING: return EruConsoleState.RUNNING;
                case ConsoleState.Pause: return EruConsoleState.PAUSE;
                case ConsoleState.Results: return EruConsoleState.RESULTS;
                case ConsoleState.Dmk: return EruConsoleState.DMK;
                case ConsoleState.Demo: return EruConsoleState.DEMO;
                case ConsoleState.WarmUp: return EruConsoleState.WARM_UP;
                case ConsoleState.CoolDown: return EruConsoleState.COOL_DOWN;
                case ConsoleState.Sleep: return EruConsoleState.SLEEP;
                case ConsoleState.Resume: return EruConsoleState.RESUME;
                case ConsoleState.Locked: return EruConsoleState.LOCKED;
                case ConsoleState.PauseOverride: return EruConsoleState.PAUSE_OVERRIDE;
                case ConsoleState.Error: return EruConsoleState.ERROR;
                default: return EruConsoleState.UNKNOWN;
            }
        }

        protected override Task<IpcObject> Execute(IpcObject ipcObject)
        {
            var consoleState = ConsoleState.UNKNOWN;

            if (IpcMethodsHelper.IsMvxSetup)
            {
                consoleState = GetState();
            }

            var state = EruConsoleStateExtension(consoleState);

            // Json.NET writes enums as their numbers by default, so RUNNING is sent as 2.
            ipcObject.Data = JsonConvert.SerializeObject(state);
            // Data still holds the UNKNOWN value 0 when the error is set, so the caller gets both.
            if (consoleState == ConsoleState.UNKNOWN)
            {
                ipcObject.Error = "Could not obtain console state, returning unknown state";
            }

            return Task.FromResult(ipcObject);
        }

        private ConsoleState GetState()
        {
            var consoleState = ConsoleState.UNKNOWN;

            try
            {
                // Resolve throws when the service is not registered, and a null Console or
                // LatestBasicInfo throws on access. The catch turns each of these into UNKNOWN.
                consoleState = Mvx.Resolve<ICurrentConsoleService>().Console.LatestBasicInfo.CurrentState;
            }
            catch (System.Exception) { }

            return consoleState;
        }

    }
}
