/*
 * Base for IPC methods: public Execute has the subclass parse the request's Data JSON and, only if
 * that succeeds, passes the same IpcObject to the subclass's protected Execute overload.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Shire.Android.Ipc
{
    public abstract class BaseIpcMethod
    {
        readonly IpcObject ipcObj;        

        public abstract bool ShouldKillProcessWhenDone { get; }

        protected BaseIpcMethod(IpcObject ipcObject) => ipcObj = ipcObject;

        public async Task<IpcObject> Execute()
        {
            var deserialized = DeserializeDataJson(ipcObj.Data);
            // On failure the same object is returned with Data cleared and an error set.
            if (!deserialized)
            {
                ipcObj.Data = "";
                ipcObj.Error = "Failed to deserialize";
                return ipcObj;
            }
                
            return await Execute(ipcObj);
        }

        protected abstract bool DeserializeDataJson(string json);
        protected abstract Task<IpcObject> Execute(IpcObject ipcObject);
        

    }
}
