namespace Pelrenia.FitPro2.Core
{
    /// <summary>
    /// The FitPro2 device, the high nibble of a frame's second byte.
    /// </summary>
    public enum Device : byte
    {
        None = 0x00,
        Main = 0x10,
        Machine = 0x20
    }

    /// <summary>
    /// Drive-motor faults a console reports.
    /// </summary>
    public enum DriveMotorErrorCode
    {
        None = 0,
        OverCurrent = 1,
        OverVoltage = 2,
        UnderVoltage = 3,
        OverTemperature = 4,
        MotorStalled = 5,
        SpeedSensor = 6,
        Communication = 7
    }
}
