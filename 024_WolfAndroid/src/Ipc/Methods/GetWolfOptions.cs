/*
 * Answers an IPC request with a JSON object that reports whether retail demo mode is on, read from
 * the local settings. The request payload is ignored. When MvvmCross is not set up or the settings
 * cannot be resolved, the reply has empty data and an error message.
 */
using System.Threading.Tasks;
using Wolf.Core.Services;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Android.Ipc;
using Wolf.Core.Resources;

namespace Wolf.Android.Ipc.Methods
{
    [IpcMethod]
    public class GetWolfOptions : BaseIpcMethod
    {
        private class WolfOptions
        {
            public bool IsDemoMode { get; set; }
        }

        /// <summary>
        /// Captured once at type initialization. The process is killed afterwards only if the app
        /// was not alive then.
        /// </summary>
        private static readonly bool appIsAlive = Setup.AppIsAlive;

        public GetWolfOptions(IpcObject ipcObject) : base(ipcObject) { }

        public override bool ShouldKillProcessWhenDone => !appIsAlive;

        protected override bool DeserializeDataJson(string json)
        {
            return true;
        }

        protected override Task<IpcObject> Execute(IpcObject ipcObject)
        {
            if (IpcMethodsHelper.IsMvxSetup &&
                Mvx.TryResolve(out ILocalSettings localSettings))
            {
                var minInfo = new WolfOptions
                {
                    IsDemoMode = localSettings.IsRetailDemoModeEnabled
                };
                ipcObject.Data = JsonConvert.SerializeObject(minInfo);
            }
            else
            {
                ipcObject.Data = "";
                ipcObject.Error = "Couldn't find the data you requested.";
            }

            return Task.FromResult(ipcObject);
        }
    }
}
