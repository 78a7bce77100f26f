/*
 * Twenty-two time zone choices numbered in declaration order, so HawaiiStandard is 0 and
 * MidwayIsland is 21; inserting a member shifts every later value.
 */
namespace Wolf.Core.ViewModels.Onboarding.TimeZone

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
    }
}
