/*
 * Translates FitPro2 key codes into the shared Pelrenia.Core KeyCode so shared code can handle key
 * presses from the machine. Most keys map one to one, but two keys are merged and a few are
 * renamed. Unlike the other enum mappings in these files, no input ever throws: anything
 * unrecognised becomes Unknown.
 */
namespace Pelrenia.FitPro2.Core.DataObjects
{
    internal static class KeyCodeExtensions
    {
        /// <summary>
        /// Returns a shared key code for every input, using the default branch as a catch-all.
        /// </summary>
        public static Pelrenia.Core.DataObjects.KeyCode ConvertToShared(this KeyCode kc)
        {
            switch (kc)
            {
                case KeyCode.Start:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.WorkoutStart;
                    }

                // Pause and Stop both become WorkoutPause, so once converted the two keys can no
                // longer be told apart.
                case KeyCode.Pause:
                case KeyCode.Stop:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.WorkoutPause;
                    }

                case KeyCode.FanUp:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.FanUp;
                    }

                case KeyCode.FanDown:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.FanDown;
                    }

                case KeyCode.InclineUp:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.InclineUp;
                    }

                case KeyCode.InclineDown:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.InclineDown;
                    }

                case KeyCode.SpeedUp:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.SpeedUp;
                    }

                case KeyCode.SpeedDown:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.SpeedDown;
                    }

                case KeyCode.VolumeUp:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.VolumeUp;
                    }

                case KeyCode.VolumeDown:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.VolumeDown;
                    }

                // Mute is renamed to VolumeMute in the shared enum.
                case KeyCode.Mute:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.VolumeMute;
                    }

                // Ble maps to SetCst; the names differ, so search for both when tracing this key.
                case KeyCode.Ble:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.SetCst;
                    }

                // None and any unnamed number cast by KeyCodeConverter fall through to Unknown
                // instead of raising an exception.
                case KeyCode.None:
                default:
                    {
                        return Pelrenia.Core.DataObjects.KeyCode.Unknown;
                    }
            }
        }
    }
}
