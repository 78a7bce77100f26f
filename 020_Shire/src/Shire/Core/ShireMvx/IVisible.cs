/*
 * Exposes a single visibility flag that callers can both read and set.
 */
namespace Shire.Core.ShireMvx
{
    public interface IVisible
    {
        bool IsVisible { get; set; }
    }
}
