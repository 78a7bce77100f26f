/*
 * IPC method that starts a brain board update from a file path sent as a JSON string. It reports
 * the outcome as "true" or "false" in Data, with an error text on failure, and it keeps the
 * process running afterwards.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Shire.Android.Ipc;
using Wolf.Android.BrainBoard;

namespace Wolf.Android.Ipc.Methods
{
	[IpcMethod]
    public class BeginUsbBrainBoardUpdate : BaseIpcMethod
    {
		private string filePath;

		public BeginUsbBrainBoardUpdate(IpcObject ipcObject) : base(ipcObject)
		{
		}

		public override bool ShouldKillProcessWhenDone => false;

		/// <summary>
		/// Always reports success: a payload that fails to parse leaves filePath null, and Execute
		/// then answers with the missing-path error.
		/// </summary>
		protected override bool DeserializeDataJson(string json)
		{
			try
			{
				this.filePath = JsonConvert.DeserializeObject<string>(json);
			}
			catch(Exception)
			{
			}

			return true;
		}

		protected override async Task<IpcObject> Execute(IpcObject ipcObject)
		{
			if (string.IsNullOrWhiteSpace(this.filePath))
			{
				ipcObject.Data = "false";
				ipcObject.Error = "Must provide a path for the update file";
			}
			else
			{
				var success = await BrainBoardUpdater.StartUpdate(this.filePath);

				if (!success)
				{
					// On failure the updater's current state is reported as the error text.
					ipcObject.Error = BrainBoardUpdater.CurrentState.ToString();
				}
				
				ipcObject.Data = success ? "true" : "false";
			}

			return ipcObject;
		}
	}
}
