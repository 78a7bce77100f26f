namespace Pelrenia.FitPro1.DataObjects
{
    /// <summary>
    /// FitPro1 device ids: the first byte of every command and reply. Main is the console board;
    /// the others are the machines it drives.
    /// </summary>
    public enum Device
    {
        None = 0x00,
        Main = 0x02,
        Treadmill = 0x04,
        InclineTrainer = 0x05,
        Elliptical = 0x06,
        FitnessBike = 0x07,
        SpinBike = 0x08,
        VerticalElliptical = 0x09,
        FreeStrider = 0x0A,
        Rower = 0x0B,
        Mirror = 0x0C,
        FitnessWeightMachine = 0x0D,
        Equipmentless = 0x0E
    }

    public static class DeviceExtensions
    {
        /// <summary>
        /// Devices with a moving belt (the console sets speed and incline).
        /// </summary>
        public static bool IsBeltBasedMachine(this Device device) =>
            device == Device.Treadmill || device == Device.InclineTrainer;
    }

    /// <summary>
    /// The status byte (fourth) of a reply.
    /// </summary>
    public enum CmdStatus
    {
        DevNotSupported = 0x00,
        CmdNotSupported = 0x01,
        Done = 0x02,
        InProgress = 0x03,
        Failed = 0x04,
        UnknownFailure = 0x05
    }

    /// <summary>
    /// The WorkoutMode field's values.
    /// </summary>
    public enum WorkoutMode
    {
        Unknown = 0x00,
        Idle = 0x01,
        Running = 0x02,
        Pause = 0x03,
        Results = 0x04,
        Debug = 0x05,
        Log = 0x06,
        Maintenance = 0x07,
        Dmk = 0x08,
        WarmUp = 0x09,
        CoolDown = 0x0A,
        Resume = 0x0B,
        Locked = 0x0C,
        Demo = 0x0D,
        Sleep = 0x0E,
        PauseOverride = 0x0F
    }
}
