/*
 * Declares a lookup of the last console error, which may be null.
 */
namespace Wolf.Core.Services
{
    public interface IConsoleErrorHandler
    {
        PastConsoleError? GetLastConsoleError();
    }
}
