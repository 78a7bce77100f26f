/*
 * Declares one method that returns the versions joined into a single string.
 */
namespace Wolf.Core.Services
{
    public interface IAppConsoleVersionService
    {
        string ConcatenateVersions();
    }
}
