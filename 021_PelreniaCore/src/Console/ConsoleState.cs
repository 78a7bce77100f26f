namespace Pelrenia.Core.Console
{
    /// <summary>
    /// The state a console reports. FitPro1 workout modes and FitPro2 system modes and workout
    /// states each map onto these.
    /// </summary>
    public enum ConsoleState
    {
        NoState = 0,
        Idle,
        Running,
        Pause,
        Paused,
        SafetyPause,
        PauseOverride,
        Resume,
        Results,
        Dmk,
        WarmUp,
        CoolDown,
        Locked,
        Sleep,
        Demo,
        DemoComplete,
        Countdown,
        Ready,
        Error,
        NotSet,
        Initialising,
        Workout,
        WarmupMode,
        CooldownMode,
        CalibrationMode,
        CreateUserMode,
        EditUserMode,
        ScanUserMode,
        SummaryTime,
        UpdateWeight
    }
}
