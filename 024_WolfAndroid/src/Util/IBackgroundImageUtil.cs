/*
 * Four methods, each returning an int array of images for one screen.
 */
namespace Wolf.Android.Util
{
    public interface IBackgroundImageUtil
    {
        int[] GetScreenSaverImages();
        int[] GetPreparingWorkoutImages();
        int[] GetSafetyKeyImages();
        int[] GetLockScreenImages();
    }
}
