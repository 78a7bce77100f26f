namespace Pelrenia.Core
{
    /// <summary>
    /// The kind of machine a console drives.
    /// </summary>
    public enum ConsoleType
    {
        Unknown = 0,
        Treadmill,
        InclineTrainer,
        Elliptical,
        Bike,
        FitnessBike,
        ExerciseBike,
        SpinBike,
        VerticalElliptical,
        FreeStrider,
        Striding,
        Stepper,
        Rower,
        Mirror
    }

    public static class ConsoleTypeExtensions
    {
        /// <summary>
        /// Machines the user drives (no motor sets the pace): bikes, ellipticals, striders, steppers
        /// and rowers.
        /// </summary>
        public static bool IsAerobicMachine(this ConsoleType type)
        {
            switch (type)
            {
                case ConsoleType.Elliptical:
                case ConsoleType.Bike:
                case ConsoleType.FitnessBike:
                case ConsoleType.ExerciseBike:
                case ConsoleType.SpinBike:
                case ConsoleType.VerticalElliptical:
                case ConsoleType.FreeStrider:
                case ConsoleType.Striding:
                case ConsoleType.Stepper:
                case ConsoleType.Rower:
                    return true;
                default:
                    return false;
            }
        }
    }
}
