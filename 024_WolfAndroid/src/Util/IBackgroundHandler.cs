/*
 * Exposes two NonGenericObservable properties, one for entering the foreground and one for
 * entering the background.
 */
using Shire.Core.Util;

namespace Wolf.Android.Util
{
    public interface IBackgroundHandler
    {
        NonGenericObservable WhenAppEnteredForeground { get; }
        NonGenericObservable WhenAppEnteredBackground { get; }
    }
}
