/*
 * Platform service that opens a URL given as a string.
 */
namespace Wolf.Core
{
    public interface IBrowserService
    {
        void OpenUrl(string url);
    }

}
