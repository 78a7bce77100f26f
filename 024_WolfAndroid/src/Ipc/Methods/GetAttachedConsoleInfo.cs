/*
 * Answers an IPC request with JSON holding the attached console's library version, build, part
 * number and brainboard serial, plus the master console's part number. When MvvmCross is set up,
 * live values come from ICurrentConsoleService, and each is written to shared preferences as it is
 * read. A missing live value falls back to the last saved copy. Both the attached and the master
 * info must be found, or the answer carries empty Data and an error text. Request data is ignored.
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
    public class GetAttachedConsoleInfo : BaseIpcMethod
    {
        /// <summary>
        /// Separate preference keys keep the attached and master entries apart; GetConsoleInfo uses
        /// a key of its own.
        /// </summary>
        private const string SaveInfoKey = "IPC_SaveAttachedConsoleInfoKey";
        private const string SaveMasterPartInfoKey = "IPC_SaveMasterPartInfoKey";
        private readonly ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
        /// <summary>
        /// Captured once, when the type's static fields are first initialized, not per request.
        /// </summary>
        private static bool appIsAlive = Setup.AppIsAlive;

        public GetAttachedConsoleInfo(IpcObject ipcObject) : base(ipcObject)
        {
        }

        /// <summary>
        /// The process is to be ended after answering only when the app was not alive at that
        /// capture.
        /// </summary>
        public override bool ShouldKillProcessWhenDone => !appIsAlive;

        /// <summary>
        /// Accepts any payload without reading it, because Execute needs no arguments.
        /// </summary>
        protected override bool DeserializeDataJson(string json)
        {
            return true;
        }

        /// <summary>
        /// Shape of the JSON answer. Execute leaves FirmwareVersion unset, so it is sent as 0.
        /// </summary>
        class MinimumAttachedConsoleInfo
        {
            public int MasterPartNumber { get; set; }
            public AttachedMachineInfo MachineInfo { get; set; }
        }

        class AttachedMachineInfo
        {
            public int MasterLibraryVersion { get; set; }
            public int MasterLibraryBuild { get; set; }
            public int FirmwareVersion { get; set; }
            public int PartNumber { get; set; }
            public string BrainboardSerialNumber { get; set; }
        }

        /// <summary>
        /// A saved entry read back: the saved values are set on it, the brainboard serial number
        /// too (MockConsoleInfo would take it from its console).
        /// </summary>
        class SavedConsoleInfo : MockConsoleInfo, IConsoleInfo
        {
            /// <summary>
            /// Json.NET builds saved entries through this parameterless constructor. The base gets
            /// no console, so all values come from the saved JSON.
            /// </summary>
            public SavedConsoleInfo() : base(null)
            {
            }

            public new string BrainboardSerialNumber { get; set; }
        }

        protected override Task<IpcObject> Execute(IpcObject ipcObject)
        {
            IConsoleInfo consoleInfo = null;
            IConsoleInfo masterConsoleInfo = null;
            if (IpcMethodsHelper.IsMvxSetup)
            {
                // A successful live read also refreshes the saved copy, so the fallback returns
                // the values from the last time a console was present.
                consoleInfo = GetInfo() ?? GetSavedInfo();
                // masterConsoleInfo is checked below as well, because the JSON needs both
                // values.
                masterConsoleInfo = GetMasterPartInfo() ?? GetSavedMasterPartInfo();
            }

            if (consoleInfo != null && masterConsoleInfo != null)
            {
                var info = new MinimumAttachedConsoleInfo
                {
                    MasterPartNumber = masterConsoleInfo.PartNumber,
                    MachineInfo = new AttachedMachineInfo
                    {
                        MasterLibraryVersion = consoleInfo.MasterLibraryVersion,
                        MasterLibraryBuild = consoleInfo.MasterLibraryBuild,
                        PartNumber = consoleInfo.PartNumber,
                        BrainboardSerialNumber = consoleInfo.BrainboardSerialNumber,
                    }
                };
                // Property names of the two classes above become the JSON keys.
                ipcObject.Data = JsonConvert.SerializeObject(info);
            }
            else
            {
                // Data is emptied, so the answer carries only the error text.
                ipcObject.Data = "";
                ipcObject.Error = "Could not obtain console info";
            }

            return Task.FromResult(ipcObject);
        }

        private IConsoleInfo GetInfo()
        {
            IConsoleInfo consoleInfo = null;

            // Without a registered ICurrentConsoleService, the result stays null and nothing is
            // saved.
            if (Mvx.TryResolve<ICurrentConsoleService>(out var currentConsoleService))
            {
                // Reads AttachedConsole here, while GetMasterPartInfo reads Console.
                consoleInfo = currentConsoleService.AttachedConsole?.ConsoleInfo;
                if (consoleInfo != null)
                {
                    SaveInfo(consoleInfo);
                }
            }

            return consoleInfo;
        }

        private IConsoleInfo GetMasterPartInfo()
        {
            IConsoleInfo masterConsoleInfo = null;

            if (Mvx.TryResolve<ICurrentConsoleService>(out var currentConsoleService))
            {
                masterConsoleInfo = currentConsoleService.Console?.ConsoleInfo;
                if (masterConsoleInfo != null)
                {
                    SaveMasterPartInfo(masterConsoleInfo);
                }
            }

            return masterConsoleInfo;
        }

        private IConsoleInfo GetSavedInfo()
        {
            // A missing key reads as the empty default, and JSON that does not parse gives null
            // through the catch.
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

        private IConsoleInfo GetSavedMasterPartInfo()
        {
            var masterConsoleInfoSaved = prefs.GetString(SaveMasterPartInfoKey, "");

            try
            {
                return JsonConvert.DeserializeObject<SavedConsoleInfo>(masterConsoleInfoSaved);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private void SaveInfo(IConsoleInfo info)
        {
            var editor = prefs.Edit();
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background.
            editor.PutString(SaveInfoKey, info == null ? "" : JsonConvert.SerializeObject(info));
            editor.Apply();
        }

        private void SaveMasterPartInfo(IConsoleInfo info)
        {
            var editor = prefs.Edit();
            editor.PutString(SaveMasterPartInfoKey, info == null ? "" : JsonConvert.SerializeObject(info));
            editor.Apply();
        }
    }
}
