/*
 * A one-method contract for anything that can be dismissed.
 */
namespace Shire.Core.ShireMvx
{
    public interface IDismissible
    {
        void Dismiss();
    }
}
