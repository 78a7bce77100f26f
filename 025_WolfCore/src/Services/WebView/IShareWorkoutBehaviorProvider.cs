namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// The page's share-workout behaviour, given to WebViewBehaviorsService by the container.
    /// </summary>
    public interface IShareWorkoutBehaviorProvider : IWebViewBehaviorProvider
    {
    }
}
