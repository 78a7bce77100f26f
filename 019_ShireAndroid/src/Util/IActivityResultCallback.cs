using Android.App;
using Android.Content;

namespace Shire.Android.Util
{
    /// <summary>
    /// Hears the result of an activity (or dialog) that a share or other action started for a result; each
    /// implementer checks its own request code.
    /// </summary>
    public interface IActivityResultCallback
    {
        void OnActivityResult(int requestCode, Result resultCode, Intent data);
    }
}
