/*
 * The image quality choice for street-view loads: full quality (0) or metered (1).
 */
namespace Shire.Core.Services.StreetView
{
    public enum QualityMode
    {
        FullQuality = 0,
        Metered = 1
    }
}
