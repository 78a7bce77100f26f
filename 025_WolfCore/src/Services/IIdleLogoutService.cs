/*
 * Declares turning idle logout on or off through one flag.
 */
namespace Wolf.Core.Services
{
    public interface IIdleLogoutService
    {
        void SetActive(bool active);
    }
}
