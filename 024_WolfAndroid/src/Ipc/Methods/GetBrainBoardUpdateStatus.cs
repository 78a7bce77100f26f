/*
 * Answers an IPC request by putting the brain board updater's status JSON into the request's Data
 * and returning that same object, accepting any payload and keeping the process alive.
 */
using System.Threading.Tasks;
using Shire.Android.Ipc;
using Wolf.Android.BrainBoard;

namespace Wolf.Android.Ipc.Methods
{
	[IpcMethod]
    public class GetBrainBoardUpdateStatus : BaseIpcMethod
    {
        public GetBrainBoardUpdateStatus(IpcObject ipcObject) : base(ipcObject)
        {
        }

        public override bool ShouldKillProcessWhenDone => false;

        protected override bool DeserializeDataJson(string json) => true;

        protected override async Task<IpcObject> Execute(IpcObject ipcObject)
        {
            ipcObject.Data = BrainBoardUpdater.GetStatusAsJson();
			return ipcObject;
        }
    }
}
