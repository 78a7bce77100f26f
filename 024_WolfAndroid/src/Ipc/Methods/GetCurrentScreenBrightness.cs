/*
 * Asks the remote service for the current screen brightness; an empty answer yields null rather
 * than a number.
 */
using System;
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
	public class GetCurrentScreenBrightness : BaseWolfIpcClient, IGetCurrentScreenBrightness
	{
		private const string MethodName = "GetCurrentScreenBrightness";

		public async Task<float?> GetCurrentScreenBrightnessAsync()
		{
			return await ExecuteRemoteMethod<float?>(MethodName, null);
		}
	}
}
