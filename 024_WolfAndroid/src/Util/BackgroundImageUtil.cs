/*
 * Picks which fixed integer arrays the UI should show for the screen saver, lock screen, safety
 * key and workout-preparation screens. Each getter returns one of the readonly fields below,
 * choosing by two injected services. IDeviceInformation.IsStrengthMirror is checked first and
 * overrides everything else. Only the preparing-workout getter then consults the current console
 * type, and the lock screen simply reuses the screen saver choice.
 */
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Pelrenia.Core;

namespace Wolf.Android.Util
{
    public class BackgroundImageUtil : IBackgroundImageUtil
    {
        readonly IDeviceInformation deviceInformation;
        readonly ICurrentConsoleService currentConsoleService;

        /// <summary>
        /// Also serves as the default screen saver list, returned by both GetSafetyKeyImages and
        /// GetScreenSaverImages on devices that are not strength mirrors.
        /// </summary>
        readonly int[] safetyKeyImages = new int[] {
            2131231856,
            2131231857,
            2131231858,
            2131231859,
            2131231860,
        };

        readonly int[] strengthMirrorScreenSaverImages = new int[] {
            2131231903,
            2131231904,
            2131231905,
        };

        readonly int[] preparingWorkoutImages = new int[] {
            2131231710,
            2131231711,
            2131231712,
            2131231713
        };

        readonly int[] treadmillLegalImages = new int[] {
            2131231915,
            2131231916,
            2131231917
        };

        readonly int[] ellipticalLegalImages = new int[] {
            2131231060,
            2131231061,
            2131231062,
            2131231063,
        };

        readonly int[] bikeLegalImages = new int[] {
            2131230845,
            2131230846,
            2131230847,
            2131230848
        };

        readonly int[] rowerLegalImages = new int[] {
            2131231852,
            2131231853,
            2131231854,
            2131231855,
        };

        readonly int[] strengthLegalImages = new int[] {
            2131231895,
            2131231896,
            2131231897,
            2131231898,
        };

        /// <summary>
        /// Single-entry list used as the preparing-workout set on strength mirror devices, ahead of
        /// any console type check.
        /// </summary>
        readonly int[] strengthMirrorLegalImages = new int[] {
            2131231902,
        };

        public BackgroundImageUtil(
            IDeviceInformation deviceInformation,
            ICurrentConsoleService currentConsoleService)
        {
            this.deviceInformation = deviceInformation;
            this.currentConsoleService = currentConsoleService;
        }

        /// <summary>
        /// Returns the field itself rather than a copy, so every caller shares the same array
        /// instance.
        /// </summary>
        public int[] GetScreenSaverImages()
        {
            if (deviceInformation.IsStrengthMirror)
            {
                return strengthMirrorScreenSaverImages;
            }

            return safetyKeyImages;
        }

        public int[] GetPreparingWorkoutImages() {
            if (deviceInformation.IsStrengthMirror) {
                return strengthMirrorLegalImages;
            }

            // Console types are grouped onto one array per equipment family; for example, both
            // Treadmill and TreadmillS10 map to treadmillLegalImages. Any console type not listed
            // falls out of the switch to preparingWorkoutImages.
            switch (currentConsoleService.CurrentConsoleType) {
                // treadmill
                case ConsoleType.Treadmill:
                case ConsoleType.TreadmillS10:
                    return treadmillLegalImages;

                // bike
                case ConsoleType.Cycle:
                case ConsoleType.IrConsole:
                    return bikeLegalImages;

                // elliptical
                case ConsoleType.Cross:
                case ConsoleType.FmConsole:
                case ConsoleType.Schwinn424:
                case ConsoleType.HciTouch:
                    return ellipticalLegalImages;

                // rower
                case ConsoleType.Rower:
                    return rowerLegalImages;

                // strength
                case ConsoleType.AmmMonochrome:
                case ConsoleType.Krypto:
                    return strengthLegalImages;

            }

            // generic equipment or no equipment
            return preparingWorkoutImages;
        }

        public int[] GetSafetyKeyImages() {
            return safetyKeyImages;
        }

        /// <summary>
        /// Delegates rather than reading a field, so any change to screen saver selection also
        /// changes the lock screen.
        /// </summary>
        public int[] GetLockScreenImages() {
            // On Android, we decided that the lock screen should match the screen
            // saver.
            return GetScreenSaverImages();
        }
    }
}
