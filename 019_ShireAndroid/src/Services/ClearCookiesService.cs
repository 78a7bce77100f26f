/*
 * Deletes every WebView cookie, then flushes the cookie store so the removal is persisted.
 */
using Android.Webkit;
using Shire.Core.Services;

namespace Shire.Android.Services
{
    public class ClearCookiesService : IClearCookiesService
    {
        void IClearCookiesService.ClearCookies()
        {
            CookieManager.Instance?.RemoveAllCookies(null);
            CookieManager.Instance?.Flush();
        }
    }
}
