/*
 * A single-method contract that clears cookies, taking no arguments and returning nothing.
 */
namespace Shire.Core.Services
{
    public interface IClearCookiesService
    {
        void ClearCookies();
    }
}
