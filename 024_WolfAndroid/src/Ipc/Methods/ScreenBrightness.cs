/*
 * Sets the screen brightness and reads the saved brightness by handing off to the injected setter
 * and getter. Brightness set here is sent with the save flag false. IsDimmed is only stored for
 * callers; this class never reads it.
 */
using System;
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;
using Wolf.Core.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
    public class ScreenBrightness : IScreenBrightness
    {
        public bool IsDimmed { get; set; }

        private readonly ISetScreenBrightness _setScreenBrightness;
        private readonly IGetSavedScreenBrightness _getSavedScreenBrightness;
        
        public ScreenBrightness(ISetScreenBrightness setScreenBrightness, IGetSavedScreenBrightness getSavedScreenBrightness)
        {
            _setScreenBrightness = setScreenBrightness;
            _getSavedScreenBrightness = getSavedScreenBrightness;
        }

        public async Task SetBrightness(float percentage)
        {
            await _setScreenBrightness.SetScreenBrightnessAsync(percentage, false );
        }

        public async Task<float> GetSavedBrightness()
        {
            float percentage = await _getSavedScreenBrightness.GetSavedScreenBrightnessAsync();
            return percentage;
        }
    }
}
