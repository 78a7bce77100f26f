/*
 * Fetches the last touch time as ticks, reads them as local time and returns that time converted
 * to UTC.
 */
using System;
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
	public class GetLastTouch : BaseWolfIpcClient, IGetLastTouch
	{
		private const string MethodName = "GetLastTouch";

		public async Task<DateTime> GetLastTouchAsync()
		{
			var timeTicks = await ExecuteRemoteMethod<long>(MethodName, null);
			return new DateTime(timeTicks, DateTimeKind.Local).ToUniversalTime();
		}
	}
}
