/*
 * Asynchronous brightness setter taking a percentage and a save flag that defaults to false.
 */
using System.Threading.Tasks;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface ISetScreenBrightness
    {
        Task SetScreenBrightnessAsync(float percentage, bool saveValue = false);
    }
}
