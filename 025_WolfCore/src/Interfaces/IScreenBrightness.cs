/*
 * Sets screen brightness by percentage, reads the saved brightness and tracks whether the screen
 * is dimmed.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Interfaces
{
    public interface IScreenBrightness
    {
        bool IsDimmed { get; set; }
        Task SetBrightness(float percentage);
        Task<float> GetSavedBrightness();
    }
}
