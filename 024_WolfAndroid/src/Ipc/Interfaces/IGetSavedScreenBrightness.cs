/*
 * Asynchronous read of a saved screen brightness as a non-nullable float.
 */
using System.Threading.Tasks;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface IGetSavedScreenBrightness
    {
        Task<float> GetSavedScreenBrightnessAsync();
    }
}
