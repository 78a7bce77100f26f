/*
 * Asks the remote service for the saved screen brightness; an empty answer yields 0.
 */
using System;
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
	public class GetSavedScreenBrightness : BaseWolfIpcClient, IGetSavedScreenBrightness
	{
		private const string MethodName = "GetSavedScreenBrightness";

		public async Task<float> GetSavedScreenBrightnessAsync()
		{
			return await ExecuteRemoteMethod<float>(MethodName, null);
		}
	}
}
