namespace Pelrenia.Core
{
    /// <summary>
    /// Numeric values are fixed; keep existing numbers when adding members.
    /// </summary>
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
        /// <summary>
        /// None is last at 9, not 0, so a zero value means Treadmill.
        /// </summary>
        None = 9,

        // the other machine kinds and models 020, 023, 024 and 025 name
        Unknown,
        FitnessBike,
        ExerciseBike,
        Striding,
        Stepper,
        Mirror,
        AE225,
        AE5000,
        AE7,
        Aerobic,
        AirCruiser,
        AmmMonochrome,
        Android_EXP,
        Android_EXP2,
        Android_GM,
        Android_GS,
        Android_ICON,
        Android_POLARIS_MISSION_AZ,
        Android_STRENGTH_MIRROR,
        Android_STRIDE_P20,
        Android_VIBE,
        Android_VIBE2,
        BIKE,
        BIKE_1west,
        BareBonesElliptical,
        BareBonesTreadmill15,
        BareBonesTreadmill75,
        BikeEliptical,
        BikeElite,
        BikeExercise,
        BikeHome,
        BikeHomeBeta,
        BikeOrbital,
        BikePlus,
        BikePro,
        BikeStandard,
        Converge,
        CrewRower,
        Cross,
        Cycle,
        CycleCommercial,
        Default,
        E7,
        ESRide,
        ElliptiBike,
        EllipticalCommercial,
        EllipticalPro,
        Equipmentless,
        ExerciseBikePro,
        FREE,
        FmConsole,
        FreeCycleBike,
        Gemini,
        HEAElliptical,
        HciTouch,
        Hybrid,
        HybridBike,
        IFTB1,
        IFTB2,
        IFTD1,
        IFTE1,
        IFTE2,
        IFTE3,
        IFTE4,
        IFTI1,
        IFTS1,
        IFTS2,
        IrConsole,
        Krypto,
        Mini,
        NONE,
        NTEX7,
        NTL,
        NightLightElliptical,
        NoLiveFitnessAccessory,
        Orbital,
        Prive3X,
        Prive4,
        Prive6,
        Pursue4,
        RowerStandard,
        SMR_1goodman,
        SPINNING_BIKE_CONSOLE,
        Schwinn424,
        SelfPoweredBike,
        SelfPoweredElliptical,
        SpVirtual,
        StrengthMirror,
        StrengthXT,
        StriderCommercial,
        SunsetElliptical,
        SunsetRow,
        TOOL_1east,
        TRRM1,
        TreadmillCommercial,
        TreadmillCurved,
        TreadmillMinimum,
        TreadmillS10,
        TreadmillStandard,
        TreadmillZwift,
        Tred,
        UNKNOWN,
        Undefined,
        Unspecified,
        WolfVaultE3,
        particle,
        // named by 025's workout resolver, metrics and charts
        eBike,
        Run,
        WalkJog,
        MagneticBike,
        VerticalElliptical1,
        VerticalElliptical2,
        VerticalElliptical3,
        Recline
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
                case ConsoleType.Strider:
                case ConsoleType.Striding:
                case ConsoleType.Stepper:
                case ConsoleType.Rower:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Machines with a moving belt (speed and incline set by the console).
        /// </summary>
        public static bool IsBeltBasedMachine(this ConsoleType type) =>
            type == ConsoleType.Treadmill || type == ConsoleType.InclineTrainer;

        public static bool IsRower(this ConsoleType type) => type == ConsoleType.Rower;

        public static bool IsBike(this ConsoleType type) =>
            type == ConsoleType.Bike || type == ConsoleType.FitnessBike || type == ConsoleType.ExerciseBike || type == ConsoleType.SpinBike;

        public static bool IsElliptical(this ConsoleType type) =>
            type == ConsoleType.Elliptical || type == ConsoleType.VerticalElliptical;

        /// <summary>
        /// Machines the user drives pause on their own when the user stops; pause override keeps
        /// such a workout running through those pauses.
        /// </summary>
        public static bool SupportsPauseOverride(this ConsoleType type) => type.IsAerobicMachine();

        /// <summary>
        /// Machines whose user stops and starts within any workout (a rower between strokes, a bike
        /// coasting): pause override holds every workout on them, not only video workouts.
        /// </summary>
        public static bool ConsoleTypeAllowsPauseOverrideForAllWorkoutTypes(this ConsoleType type) => type.IsRower() || type.IsBike();
    }
}
