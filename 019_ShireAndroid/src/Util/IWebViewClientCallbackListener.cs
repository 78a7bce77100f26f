namespace Shire.Android.Util
{
    /// <summary>
    /// A web page shown for a result: when it is done it hands its result to the callback listener under the
    /// request code it was given.
    /// </summary>
    public interface IWebViewClientCallbackListener
    {
        int RequestCodeForCallback { get; set; }

        IActivityResultCallback CallbackListener { get; set; }
    }
}
