/*
 * Opens the platform share sheet with a text and a link. On iOS tablets it anchors the popover at
 * a point derived from the screen size.
 */
using System.Threading.Tasks;
using Shire.Core.ShireMvx;
using Xamarin.Essentials;
using MvvmCross.Platform;

namespace Wolf.Core.Source.Services
{
    public class NativeShareService : INativeShareService
    {
        public async Task ShareViaNativeShareMenu(string postText, string url)
        {
            int displayHeight = 0;
            int displayWidth = 0;
            // If no device information service is registered, both values stay 0, and an iOS
            // tablet anchors the sheet at the top-left corner.
            if (Mvx.TryResolve(out IDeviceInformation deviceInformation))
            {
                // The cast binds before the division, so the result is integer and truncated. A
                // 2048-high, 1536-wide display gives y 1024 and x 384.
                displayHeight = (int)deviceInformation.DisplayHeightPixels / 2;
                displayWidth = (int)deviceInformation.DisplayWidthPixels / 4;
            }
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = url,
                Text = postText,
                PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS &&
                DeviceInfo.Idiom == DeviceIdiom.Tablet
                    ? new System.Drawing.Rectangle(displayWidth, displayHeight, 0, 0)
                    : System.Drawing.Rectangle.Empty
            });
        }
    }
}
