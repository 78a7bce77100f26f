/*
 * Declares a single parameterless Clear operation with no return value.
 */
namespace Wolf.Core.Services.File
{
    public interface IApplicationFileService
    {
        void Clear();
    }
}
