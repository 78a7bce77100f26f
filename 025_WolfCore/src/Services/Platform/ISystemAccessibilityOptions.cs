/*
 * Declares a read-only flag telling whether system closed captions are on.
 */
namespace Wolf.Core.Services.Platform
{
    public interface ISystemAccessibilityOptions
    {
        bool IsClosedCaptionsOn { get; }
    }
}
