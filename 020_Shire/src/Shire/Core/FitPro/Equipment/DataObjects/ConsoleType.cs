/*
 * Numbers each equipment kind from 0; None is the last member, at 9, not 0.
 */
namespace Shire.Core.FitPro.Equipment.DataObjects
{
    public enum ConsoleType
    {
        Treadmill = 0,
        InclineTrainer = 1,
        Elliptical = 2,
        Bike = 3,
        Strider = 4,
        FreeStrider = 5,
        VerticalElliptical = 6,
        SpinBike = 7,
        Rower = 8,
        None = 9
    }
}
