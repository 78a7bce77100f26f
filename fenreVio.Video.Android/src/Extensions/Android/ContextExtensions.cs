using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using AndroidX.Core.Content;

namespace fenreVio.Extensions.Android
{
    public static class ContextExtensions
    {
        /// <summary>
        /// The color of a color resource, on every API level.
        /// </summary>
        public static Color GetColorCompat(this Context context, int colorResourceId)
        {
            return new Color(ContextCompat.GetColor(context, colorResourceId));
        }

        /// <summary>
        /// Whether any activity can handle the intent; gives the activities found.
        /// </summary>
        public static bool TryResolveActivity(this Context context, Intent intent, out IList<ResolveInfo> resolveInfos)
        {
            resolveInfos = context.PackageManager.QueryIntentActivities(intent, 0);
            return resolveInfos != null && resolveInfos.Count > 0;
        }

        /// <summary>
        /// Unregisters the receiver; one that is not registered is ignored.
        /// </summary>
        public static void SafelyUnregisterReceiver(this Context context, BroadcastReceiver receiver)
        {
            try
            {
                context.UnregisterReceiver(receiver);
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                // not registered (or already unregistered)
            }
        }
    }
}
