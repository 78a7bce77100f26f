/*
 * Off through High and Auto, then Unknown (5) and Unavailable (6).
 */
namespace Pelrenia.Core.DataObjects
{
    public enum FanState
    {
        Off = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Auto = 4,
        Unknown = 5,
        Unavailable = 6
    }
}
