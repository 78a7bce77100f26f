/*
 * Reports whether the device is a tablet and how large its display is in inches.
 */
namespace Shire.Core.ShireMvx
{
    public interface IPlatformInformation
    {
        bool IsTablet { get; }
        double DisplaySizeInches { get; }
    }
}
