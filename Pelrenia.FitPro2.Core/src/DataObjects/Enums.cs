/*
 * Defines the numbered value sets used with FitPro2 data (workout state, system mode, machine
 * type, keys, language, calibration and product-info kinds) and a holder for what the product-info
 * replies return.
 */
namespace Pelrenia.FitPro2.Core.DataObjects
{
    public enum WorkoutState
    {
        None = 0,
        ReadyToStart = 1,
        WarmUp = 2,
        Running = 3,
        CoolDown = 4,
        Paused = 5,
        Results = 6
    }

    public enum SystemMode
    {
        BootUp = 0,
        Idle = 1,
        Workout = 2,
        Dmk = 3,
        Error = 4,
        Maintenance = 5
    }

    /// <summary>
    /// The values run from 0 with no gaps. They differ from FitPro1's Device ids: Treadmill is 1
    /// here but 0x04 there.
    /// </summary>
    public enum DeviceType
    {
        ControllerType = 0,
        Treadmill = 1,
        InclineTrainer = 2,
        Elliptical = 3,
        ExerciseBike = 4,
        SpinBike = 5,
        VerticalElliptical = 6,
        FreeStrider = 7,
        StairClimber = 8,
        Rower = 9,
        Skier = 10,
        FitnessWeightMachine = 11,
        SingleJointWeightMachine = 12,
        DoubleJointWeightMachine = 13,
        DoubleStackWeightMachine = 14,
        FreeOlympicWeightMachine = 15,
        DumbbellWeightHolder = 16,
        VibrationExerciseMachine = 17,
        PowerBoard = 18,
        Bed = 19,
        WristWornWearable = 20,
        ShoeWornWearable = 21
    }

    /// <summary>
    /// A key pressed on a FitPro2 console.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Start = 1,
        Stop = 2,
        Pause = 3,
        SpeedUp = 4,
        SpeedDown = 5,
        InclineUp = 6,
        InclineDown = 7,
        VolumeUp = 8,
        VolumeDown = 9,
        Mute = 10,
        FanUp = 11,
        FanDown = 12,
        Ble = 13
    }

    public enum Language
    {
        English = 0,
        French = 1,
        Spanish = 2,
        German = 3,
        Italian = 4,
        Portuguese = 5
    }

    public enum CalibrationState
    {
        NotCalibrated = 0,
        InProgress = 1,
        Calibrated = 2,
        Failed = 3
    }

    /// <summary>
    /// It is byte-backed so a value fits in one byte of a message; Unknown sits at 0xFF, away from
    /// the low values.
    /// </summary>
    public enum ExtendedInfoType : byte
    {
        NoInfo = 0,
        ProductInfo = 1,
        Unknown = 0xFF
    }

    /// <summary>
    /// This is the single payload byte that RequestFactory.GetProductInfo sends, so asking for
    /// SerialNumber sends the payload 01.
    /// </summary>
    public enum ProductInfoType : byte
    {
        ModelName = 0,
        SerialNumber = 1,
        SoftwareVersion = 2,
        SoftwarePartNumber = 3
    }

    /// <summary>
    /// What a console's product-info replies told: model name, serial number, software version and
    /// part number.
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// ModelName starts empty while the other strings start null, so a model that was never
        /// reported reads as empty text.
        /// </summary>
        public string ModelName { get; set; } = string.Empty;
        public string SerialNumber { get; set; }
        public string SoftwareVersion { get; set; }
        public int SoftwarePartNumber { get; set; }
    }
}
