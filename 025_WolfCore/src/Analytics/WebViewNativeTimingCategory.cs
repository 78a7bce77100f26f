namespace Wolf.Core.Analytics
{
    /// <summary>
    /// Categories for timing web view loads.
    /// </summary>
    public enum WebViewNativeTimingCategory
    {
        InitialView,
    }
}
