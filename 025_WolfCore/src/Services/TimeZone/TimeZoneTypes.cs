/*
 * Enumerates preset time zones, running roughly eastward from Hawaii to New Zealand, then Midway
 * Island, with Custom last. Values are implicit ordinals, so inserting an entry shifts every later
 * number.
 */
using System;

namespace Wolf.Core.Services.TimeZone
{
    public enum TimeZoneTypes
    {
        HawaiiStandard,
        AlaskaStandard,
        PacificStandard,
        MountainStandard,
        CentralStandard,
        EasternStandard,
        PuertoRico,
        BrazilEastern,
        CentralAfrican,
        GreenwichMean,
        EuropeanCentral,
        EasternEuropean,
        NearEast,
        PakistanLahore,
        BangladeshStandard,
        VietnamStandard,
        ChinaTaiwan,
        JapanStandard,
        AustraliaEastern,
        SolomonStandard,
        NewZealandStandard,
        MidwayIsland,
        Custom
    }
}
