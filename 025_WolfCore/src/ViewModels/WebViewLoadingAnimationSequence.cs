/*
 * Two animation sequences; Pulse is the zero default value.
 */
namespace Wolf.Core.ViewModels
{
    public enum WebViewLoadingAnimationSequence
    {
        Pulse,
        Reveal
    }
}
