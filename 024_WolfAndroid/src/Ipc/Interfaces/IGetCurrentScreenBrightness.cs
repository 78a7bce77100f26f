/*
 * Asynchronous read of the current screen brightness, which may be null.
 */
using System.Threading.Tasks;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface IGetCurrentScreenBrightness
    {
        Task<float?> GetCurrentScreenBrightnessAsync();
    }
}
