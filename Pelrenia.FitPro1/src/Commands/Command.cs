namespace Pelrenia.FitPro1.Commands
{
    /// <summary>
    /// FitPro1 command ids: the third byte of every command and reply.
    /// </summary>
    public enum Command
    {
        None = 0x00,
        ReadWriteData = 0x02,
        Test = 0x03,
        Connect = 0x04,
        Disconnect = 0x05,
        Calibrate = 0x06,
        Update = 0x07,
        SetTestingTach = 0x08,
        SupportedDevices = 0x80,
        DeviceInfo = 0x81,
        SystemInfo = 0x82,
        VersionInfo = 0x84,
        SupportedCommands = 0x88,
        VerifySecurity = 0x90,
        SerialNumber = 0x95,
        EnterBootloader = 0x77
    }
}
