/*
 * Exposes a TaskCompletionSource that completes with an IpcObject.
 */
using System.Threading.Tasks;

namespace Shire.Android.Ipc
{
	public interface IIpcClientHandler
	{
		TaskCompletionSource<IpcObject> Tcs { get; }
	}
}
