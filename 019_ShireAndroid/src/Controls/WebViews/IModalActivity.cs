namespace Shire.Android.Controls.WebViews
{
    /// <summary>
    /// A web-view screen shown as a modal over the one that opened it.
    /// </summary>
    public interface IModalActivity
    {
    }
}
