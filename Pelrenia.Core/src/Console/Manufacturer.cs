/*
 * Numbers each brand from None at 0. Two names share the value 1, the second an alias of the
 * first, so ToString may return either name for it.
 */
namespace Pelrenia.Core.Console
{
    public enum Manufacturer
    {
        None = 0,
        Icon = 1,
        FreeMotion = 2,
        ProForm = 3,
        NordicTrack = 4,
        Weider = 5,
        HealthRider = 6,
        Reebok = 7,
        WorkoutWarehouse = 8,
        Weslo = 9,
        Uts = 10,
        Rip60 = 11,
        GoldsGym = 12,
        Fenrevio = 13,
        Altra = 14,
        Sears = 15,
        ICON = Icon,
        PritaRix = 16,
        NorraNex = 17,
        SolviVel = 18
    }
}
