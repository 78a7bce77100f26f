/*
 * Map display choices: Hybrid and Roadmap take 5 and 6 after Terrain, and Default aliases Normal.
 */
namespace Shire.Core.Maps
{
    // sync these to IOS: http://developers.google.com/maps/documentation/ios/reference/type.html
    public enum MapType
    {
        Normal = 1,
        Satellite = 2,
        Terrain = 4,
        Hybrid,
        Roadmap,
        Default = Normal,
        Route
    }
}
