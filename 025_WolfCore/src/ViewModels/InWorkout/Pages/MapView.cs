/*
 * Flag values combine with bitwise or; Map | Satellite equals 6.
 */
namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    using System;

    [Flags]
    public enum MapView
    {
        StreetView = 0x1,
        Map = 0x2,
        Satellite = 0x4,
        None = 0
    }
}
