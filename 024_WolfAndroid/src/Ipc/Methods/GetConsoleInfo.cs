/*
 * Answers an IPC request with JSON holding the physical console's library version, build, part
 * number and firmware version. When MvvmCross is set up, the live value from
 * ICurrentConsoleService is saved to shared preferences on each successful read and then used.
 * Otherwise the last saved copy is read back. With neither, Data is empty and an error text is
 * set. Request data is ignored.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Preferences;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Android.Ipc;
using Shire.Core.Services;
using Pelrenia.Core.Console;
using Pelrenia.Core.Mock;

namespace Wolf.Android.Ipc.Methods
{
    [IpcMethod]
    public class GetConsoleInfo : BaseIpcMethod
    {
        private const string SaveInfoKey = "IPC_SaveConsoleInfoKey";
        private readonly ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
        /// <summary>
        /// Read once at static initialization. ShouldKillProcessWhenDone asks to end the process
        /// after answering only if the app was not alive then.
        /// </summary>
        private static bool appIsAlive = Setup.AppIsAlive;

        public override bool ShouldKillProcessWhenDone => !appIsAlive;

        public GetConsoleInfo(IpcObject ipcObject) : base(ipcObject)
        {
        }

        protected override bool DeserializeDataJson(string json)
        {
            return true;
        }

        class MinimalConsoleInfo
        {
            public int MasterLibraryVersion { get; set; }
            public int MasterLibraryBuild { get; set; }
            public int PartNumber { get; set; }
            public string FirmwareVersion { get; set; }
        }

        /// <summary>
        /// The saved entry read back: the saved values are set on it, the firmware version too
        /// (MockConsoleInfo would make it from the library version and build).
        /// </summary>
        class SavedConsoleInfo : MockConsoleInfo, IConsoleInfo
        {
            /// <summary>
            /// Json.NET creates saved entries through this constructor. With no console given,
            /// values come only from the saved JSON.
            /// </summary>
            public SavedConsoleInfo() : base(null)
            {
            }

            public new string FirmwareVersion { get; set; }
        }

        protected override Task<IpcObject> Execute(IpcObject ipcObject)
        {
            IConsoleInfo consoleInfo = null;

            if (IpcMethodsHelper.IsMvxSetup)
            {
                // A live read refreshes the saved copy, so the fallback holds the last values seen
                // while a console was present.
                consoleInfo = GetInfo() ?? GetSavedInfo();
            }

            if (consoleInfo != null)
            {
                var info = new MinimalConsoleInfo
                {
                    MasterLibraryVersion = consoleInfo.MasterLibraryVersion,
                    MasterLibraryBuild = consoleInfo.MasterLibraryBuild,
                    PartNumber = consoleInfo.PartNumber,
                    FirmwareVersion = consoleInfo.FirmwareVersion,
                };
                ipcObject.Data = JsonConvert.SerializeObject(info);
            }
            else
            {
                ipcObject.Data = "";
                ipcObject.Error = "Could not obtain console info";
            }

            return Task.FromResult(ipcObject);
        }

        private IConsoleInfo GetInfo()
        {
            IConsoleInfo consoleInfo = null;

            if (Mvx.TryResolve<ICurrentConsoleService>(out var currentConsoleService))
            {
                // PhysicalConsole is the source here. A null console or info leaves the result
                // null and the saved copy unchanged.
                consoleInfo = currentConsoleService.PhysicalConsole?.ConsoleInfo;
                if (consoleInfo != null)
                {
                    SaveInfo(consoleInfo);
                }
            }

            return consoleInfo;
        }

        private IConsoleInfo GetSavedInfo()
        {
            // An absent key reads as the empty default, and unparseable JSON becomes null through
            // the catch.
            var consoleInfoSaved = prefs.GetString(SaveInfoKey, "");

            try
            {
                return JsonConvert.DeserializeObject<SavedConsoleInfo>(consoleInfoSaved);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private void SaveInfo(IConsoleInfo info)
        {
            var editor = prefs.Edit();
            // Apply commits to memory at once and writes to disk asynchronously.
            editor.PutString(SaveInfoKey, info == null ? "" : JsonConvert.SerializeObject(info));
            editor.Apply();
        }
    }
}
