using Pelrenia.FitPro1.Bits.Converters;

namespace Pelrenia.FitPro1.Bits
{
    /// <summary>
    /// The bitfield verb, containing bitfield commands and their return values</summary>
    public enum BitField
    {
        /// <summary>
        /// The current speed of the machine.</summary>
        [BitFieldInfo(typeof(SpeedConverter), false)]
        Kph = 0x000,

        /// <summary>
        /// The current incline / grade of the machine.</summary>
        [BitFieldInfo(typeof(GradeConverter), false)]
        Grade = 0x001, // GradeConverter

        /// <summary>
        /// The current resistance of the machine.</summary>
        [BitFieldInfo(typeof(ResistanceConverter), false)]
        Resistance = 0x002,

        /// <summary>
        /// The current watts output of the machine.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        Watts = 0x003,

        /// <summary>
        /// The current total distance of the workout.</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        CurrentDistance = 0x004,

        /// <summary>
        /// The current cadence of the machine.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        Rpm = 0x005,

        /// <summary>
        /// The distance setup by the user.</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        Distance = 0x006,

        /// <summary>
        /// The key print when you scan in a cardio card.</summary>
        [BitFieldInfo(typeof(KeyObjConverter), true)]
        KeyObject = 0x007, // KeyObjConverter, 14 bytes

        /// <summary>
        /// The speed of the fan.</summary>
        /// <value>0-9</value>
        [BitFieldInfo(typeof(ByteConverter), false)]
        FanSpeed = 0x008,

        /// <summary>
        /// The default volume of the audio output device.</summary>
        [BitFieldInfo(typeof(ByteConverter), false)]
        Volume = 0x009,

        /// <summary>
        /// The current heart rate.</summary>
        [BitFieldInfo(typeof(PulseConverter), false)]
        Pulse = 0x00A, // PulseConverter, 4 bytes

        /// <summary>
        /// The current total workout time.</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        RunningTime = 0x00B,

        /// <summary>
        /// The current workout mode. Eg Console, App, Manual etc.</summary>
        [BitFieldInfo(typeof(ModeConverter), false)]
        WorkoutMode = 0x00C,

        /// <summary>
        /// The current total calories burnt of the workout.</summary>
        [BitFieldInfo(typeof(CaloriesConverter), true)]
        Calories = 0x00D, // CaloriesConverter

        /// <summary>
        /// The currently selcted audio source for the workout screen.</summary>
        [BitFieldInfo(typeof(AudioSourceConverter), false)]
        AudioSource = 0x00E,

        /// <summary>
        /// The current time of the current lap.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        LapTime = 0x00F,

        /// <summary>
        /// The current actual speed of the machine. (These readings tells you to what level the machine is moving to.)
        /// E.g. you could request 5kph, but it will only go to 4.9kph, thus this bit will return 4.9kph.</summary>
        [BitFieldInfo(typeof(SpeedConverter), true)]
        ActualKph = 0x010,

        /// <summary>
        /// The current actual incline of the machine.</summary>
        [BitFieldInfo(typeof(GradeConverter), true)]
        ActualIncline = 0x011, // GradeConverter

        /// <summary>
        /// The current actual resistance of the machine.</summary>
        [BitFieldInfo(typeof(ResistanceConverter), true)]
        ActualResistance = 0x012, // ResistanceConverter

        /// <summary>
        /// The current actual distance. (Es the current total distance when measured in miles instead of km.)</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        ActualDistance = 0x013,

        /// <summary>
        /// The current actual total workout time.</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        CurrentTime = 0x014,

        /// <summary>
        /// The current actual burnt calories.</summary>
        [BitFieldInfo(typeof(CaloriesConverter), true)]
        CurrentCalories = 0x015,

        /// <summary>
        /// The workout time goal</summary>
        [BitFieldInfo(typeof(IntConverter), false)]
        GoalTime = 0x016,

        /// <summary>
        /// The current interval speed.</summary>
        [BitFieldInfo(typeof(IntervalDoubleConverter), true)]
        IntervalKph = 0x017,

        /// <summary>
        /// The user's age saved to the console.</summary>
        [BitFieldInfo(typeof(ByteConverter), false)]
        Age = 0x018,

        /// <summary>
        /// The user's weight saved to the console.</summary>
        [BitFieldInfo(typeof(DoubleConverter), false)]
        Weight = 0x019, // DoubleConverter

        /// <summary>
        /// The current gear.</summary>
        [BitFieldInfo(typeof(GearConverter), false)]
        Gear = 0x01A, // GearConverter, 8 bytes

        /// <summary>
        /// The maximum incline / grade the machine supports.</summary>
        [BitFieldInfo(typeof(GradeConverter), true)]
        MaxGrade = 0x01B, // GradeConverter

        /// <summary>
        /// The minimum incline / grade the machine supports.</summary>
        [BitFieldInfo(typeof(GradeConverter), true)]
        MinGrade = 0x01C, // GradeConverter

        /// <summary>
        /// The max transmission ratio.</summary>
        [BitFieldInfo(typeof(ShortConverter), false)]
        TransMax = 0x01D,

        /// <summary>
        /// The maximum speed the machine supports.</summary>
        [BitFieldInfo(typeof(SpeedConverter), true)]
        MaxKph = 0x01E,

        /// <summary>
        /// The minimum speed the machine supports.</summary>
        [BitFieldInfo(typeof(SpeedConverter), true)]
        MinKph = 0x01F,

        /// <summary>
        /// The idle timeout of the machine. Eg how long it should be showing a low speed before
        /// it goes to sleep mode. 0 = no idle timeout.</summary>
        /// <value>Idle timeout of the machine (in seconds)</value>
        [BitFieldInfo(typeof(ShortConverter), false)]
        IdleTimeout = 0x022,

        /// <summary>
        /// The pause timeout of the machine. Eg how long it should pause when resistance
        /// or speed is decreased to 0.</summary>
        /// <value>Pause timeout of the machine (in seconds)</value>
        [BitFieldInfo(typeof(ShortConverter), false)]
        PauseTimeout = 0x023,

        /// <summary>
        /// Set the system units of the machine - true = Imperial, false = Metric</summary>
        /// <value>Unit system of the machine (false=metric,true=imperial)</value>
        [BitFieldInfo(typeof(BoolConverter), false)]
        SystemUnits = 0x024,

        /// <summary>
        /// Set the gender of the user - false = male, true = female.</summary>
        [BitFieldInfo(typeof(BoolConverter), false)]
        Gender = 0x025,

        /// <summary>
        /// The first name of the user.</summary>
        [BitFieldInfo(typeof(StringConverter), false)]
        FirstName = 0x026,

        /// <summary>
        /// The last name of the user.</summary>
        [BitFieldInfo(typeof(StringConverter), false)]
        LastName = 0x027,

        /// <summary>
        /// The username of the user.</summary>
        [BitFieldInfo(typeof(StringConverter), false)]
        UserName = 0x028,

        /// <summary>
        /// The users height.</summary>
        /// <value>The height of the user in centimeters</value>
        [BitFieldInfo(typeof(ShortConverter), false)]
        Height = 0x029,

        /// <summary>
        /// The maximum resistance the machine supports.</summary>
        [BitFieldInfo(typeof(ByteConverter), true)]
        MaxResistanceLevel = 0x02A,

        /// <summary>
        /// The maximum weight a home gym supports.</summary>
        [BitFieldInfo(typeof(DoubleConverter), true)]
        MaxWeight = 0x02B, // DoubleConverter

        /// <summary>
        /// The warmup workout distance.</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        WarmupDistance = 0x02C,

        /// <summary>
        /// The warmup workout time.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        WarmupTime = 0x02D,

        /// <summary>
        /// The warmup workout power timeout.</summary>
        [BitFieldInfo(typeof(ShortConverter), false)]
        WarmupTimeout = 0x02E,

        /// <summary>
        /// The warmup workout calories burnt.</summary>
        [BitFieldInfo(typeof(CaloriesConverter), true)]
        WarmupCalories = 0x02F,

        /// <summary>
        /// The current interval incline / grade.</summary>
        [BitFieldInfo(typeof(DoubleConverter), true)]
        IntervalGrade = 0x030,

        /// <summary>
        /// The maximum heart rate of the user.</summary>
        /// <value>Beats per minute</value>
        [BitFieldInfo(typeof(ByteConverter), true)]
        MaxPulse = 0x031,
        
        /// <summary>
        /// The workout max speed.</summary>
        [BitFieldInfo(typeof(SpeedConverter), true)]
        WtMaxKph = 0x033, // SpeedConverter

        /// <summary>
        /// The workout average incline / grade.</summary>
        [BitFieldInfo(typeof(GradeConverter), true)]
        AverageGrade = 0x034, // GradeConverter

        /// <summary>
        /// The workout max incline / grade.</summary>
        [BitFieldInfo(typeof(GradeConverter), true)]
        WtMaxGrade = 0x035, // GradeConverter

        /// <summary>
        /// The workout average wattage.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        AverageWatts = 0x036,

        /// <summary>
        /// The workout max wattage.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        MaxWatts = 0x037,

        /// <summary>
        /// The workout average cadence.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        AverageRpm = 0x038,

        /// <summary>
        /// The workout max cadence.</summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        MaxRpm = 0x039,

        /// <summary>
        /// The speed goal.</summary>
        [BitFieldInfo(typeof(SpeedConverter), false)]
        KphGoal = 0x03A, // SpeedConverter

        /// <summary>
        /// The incline level goal.</summary>
        [BitFieldInfo(typeof(GradeConverter), false)]
        GradeGoal = 0x03B, // GradeConverter

        /// <summary>
        /// The resitance level goal.</summary>
        [BitFieldInfo(typeof(ResistanceConverter), false)]
        ResistanceGoal = 0x03C,

        /// <summary>
        /// The watts output goal.</summary>
        [BitFieldInfo(typeof(ShortConverter), false)]
        WattGoal = 0x03D,

        /// <summary>
        /// The cadence goal.</summary>
        [BitFieldInfo(typeof(ShortConverter), false)]
        RpmGoal = 0x03F,

        /// <summary>
        /// The workout goal distance.</summary>
        [BitFieldInfo(typeof(IntConverter), false)]
        DistanceGoal = 0x040,

        /// <summary>
        /// The heart rate goal.</summary>
        [BitFieldInfo(typeof(ByteConverter), false)]
        PulseGoal = 0x041,

        /// <summary>
        /// Startup time of the machine. Tells how long it has had power connected.</summary>
        /// <value>The startup time of the machine (in seconds)</value>
        [BitFieldInfo(typeof(IntConverter), true)]
        StartUpTime = 0x042, // IntConverter: 4 bytes

        /// <summary>
        /// The total running time of the belt.
        /// Measured in seconds</summary>
        /// <value>Belt running time (in seconds)</value>
        [BitFieldInfo(typeof(IntConverter), true)]
        BeltTotalTime = 0x043, // IntConverter: 4 bytes

        /// <summary>
        /// Tells that many meters the belt has moved in its lifetime.</summary>
        /// <value>Belt distance (in meters)</value>
        [BitFieldInfo(typeof(IntConverter), true)]
        BeltTotalMeters = 0x044, // IntConverter: 4 bytes

        /// <summary>
        /// Tells that many meters the motor has moved in its lifetime.
        /// Measured in meters (1/1000 of a kilometer)</summary>
        /// <value>Measured in meters (1/1000 of a kilometer)</value>
        [BitFieldInfo(typeof(IntConverter), true)]
        MotorTotalDistance = 0x045, // IntConverter: 4 bytes

        /// <summary>
        /// Tells how long the machine has been turned on in its lifetime</summary>
        /// <value>Machine runtime (in seconds)</value>
        [BitFieldInfo(typeof(IntConverter), true)]
        TotalTime = 0x046, // IntConverter: 4 bytes
        
        /// <summary>
        /// The cool down timeout/delay (used after a workout is finished).</summary>
        /// <value>The cool down timeout (in seconds)</value>
        [BitFieldInfo(typeof(ShortConverter), false)]
        CoolDownTimeout = 0x047,

        /// <summary>
        /// The cool down time left when cooling down (after a workout is finished).</summary>
        /// <value>The cool down time left (in seconds)</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        CoolDownTime = 0x048,

        /// <summary>
        /// The cool down distance left when cooling down (after a workout is finished).</summary>
        /// <value>The cool down distance left (in meters)</value>
        [BitFieldInfo(typeof(IntConverter), true)] // IntConverter: 4 bytes
        CoolDownDistance = 0x049,

        /// <summary>
        /// The cool down calories burnt when cooling down (after a workout is finished).</summary>
        /// <value>The cool down calories burnt</value>
        [BitFieldInfo(typeof(CaloriesConverter), true)]
        CoolDownCalories = 0x04A, // CaloriesConverter
        
        /// <summary>
        /// The current vertical meter gain.
        /// How much the user has climbed since the machine was turned
        /// on and the user started the workout.
        /// </summary>
        /// <value>Vertical meters gained (in meters)</value>
        [BitFieldInfo(typeof(VerticalMeterConverter), true)]
        VerticalMeterNet = 0x04B, // VerticalMeterConverter

        /// <summary>
        /// The current vertical meter gain for the current workout.
        /// </summary>
        /// <value>The vertical meters gained during the workout</value>
        [BitFieldInfo(typeof(VerticalMeterConverter), true)]
        VerticalMeterGain = 0x04C, // VerticalMeterConverter

        /// <summary>
        /// Workout reps. When measureing reps in single mode.</summary>
        /// <value>The reps made in the workout</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        Reps = 0x04D, // ShortConverter: 2 bytes

        /// <summary>
        /// Workout left reps. When measureing reps in dual mode.</summary>
        /// <value>The left reps made in the workout</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        LeftReps = 0x04E, // ShortConverter: 2 bytes

        /// <summary>
        /// Workout right reps. When measureing reps in dual mode.</summary>
        /// <value>The right reps made in the workout</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        RightReps = 0x04F, // ShortConverter: 2 bytes

        /// <summary>
        /// Last measured combined rep length. When measureing reps in single mode.</summary>
        /// <value>Last measured combined rep length</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        RepLength = 0x050, // ShortConverter: 2 bytes

        /// <summary>
        /// Last measured left rep length. When measureing reps in dual mode.</summary>
        /// <value>Last measured left rep length</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        RepLeftLength = 0x051, // ShortConverter: 2 bytes

        /// <summary>
        /// Last measured right rep length. When measureing reps in dual mode.</summary>
        /// <value>Last measured right rep length</value>
        [BitFieldInfo(typeof(ShortConverter), true)]
        RepRightLength = 0x052, // ShortConverter: 2 bytes
        
        /// <summary>
        /// The current calorie burn rate.</summary>
        [BitFieldInfo(typeof(BurnRateConverter), false)]
        BurnRate = 0x053, // BurnRateConverter

        /// <summary>
        /// The current calorie average burn rate. This is the OVERALL AVERAGE burn rate.
        /// Not current average over the last x minutes.</summary>
        [BitFieldInfo(typeof(BurnRateConverter), true)]
        AvgBurnRate = 0x054, // BurnRateConverter

        /// <summary>
        /// The current calorie max burn rate.
        /// E.g. the maximum burn rate experienced in this workout.</summary>
        [BitFieldInfo(typeof(BurnRateConverter), true)]
        MaxBurnRate = 0x055, // BurnRateConverter
        
        /// <summary>
        /// The interval cadence value.</summary>
        [BitFieldInfo(typeof(IntervalIntConverter), true)]
        IntervalRpm = 0x056,

        /// <summary>
        /// The interval resistance value.</summary>
        [BitFieldInfo(typeof(IntervalIntConverter), true)]
        IntervalResistance = 0x057,
        
        /// <summary>
        /// The calorie goal.</summary>
        [BitFieldInfo(typeof(CaloriesConverter), false)]
        GoalCalories = 0x05E, // CaloriesConverter

        /// <summary>
        /// One-byte flag.
        /// </summary>
        [BitFieldInfo(typeof(BoolConverter), false)]
        IdleModeLockout = 0x05F, // BoolConverter: 1 byte
        
        /// <summary>
        /// The sleep timer state. 0 if disabled, 1 if enabled.</summary>
        /// <value>Sleep timer state (0=disabled,1=enabled)</value>
        [BitFieldInfo(typeof(BoolConverter), false)]
        SleepTimerState = 0x06B, // BoolConverter: 1 byte

        // "Requests" a workout to start - if "Remove console required to start exercise" setting is checked
        // then the user will have to start the workout from the console.
        /// <summary>
        /// Request to start a workout. Returns (HALT) if start was approved, (DEGRADED) if start was denied.</summary>
        [BitFieldInfo(typeof(BoolConverter), true)]
        StartRequested = 0x060,

        /// <summary>
        /// The state of the fan.</summary>
        [BitFieldInfo(typeof(FanStateConverter), false)]
        FanState = 0x062,

        /// <summary>
        /// One-byte unsigned value, 0 to 255.
        /// </summary>
        [BitFieldInfo(typeof(ByteConverter), false)]
        ActivationLock = 0x064, // ByteConverter: 1 byte

        // Returns the running time of a paused workout only.
        /// <summary>
        /// The time of the workout that is paused.</summary>
        [BitFieldInfo(typeof(IntConverter), true)]
        PausedTime = 0x067,

        /// <summary>
        /// One-byte flag.
        /// </summary>
        [BitFieldInfo(typeof(BoolConverter), false)]
        RequireStartRequested = 0x06C,

        /// <summary>
        /// Two-byte unsigned count, 0 to 65535.
        /// </summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        Strokes = 0x06D, // ShortConverter: 2bytes
        /// <summary>
        /// One byte, so at most 255.
        /// </summary>
        [BitFieldInfo(typeof(ByteConverter), true)]
        StrokesPerMin = 0x06E, // ByteConverter: 1byte
        /// <summary>
        /// Two-byte unsigned value.
        /// </summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        FiveHundredSplit = 0x06F, // ShortConverter: 2bytes
        /// <summary>
        /// Two-byte unsigned value.
        /// </summary>
        [BitFieldInfo(typeof(ShortConverter), true)]
        AvgFiveHundredSplit = 0x070, // ShortConverter: 2bytes
        /// <summary>
        /// One-byte flag.
        /// </summary>
        [BitFieldInfo(typeof(BoolConverter), true)]
        IsClubUnit = 0x073,
        /// <summary>
        /// One-byte flag.
        /// </summary>
        [BitFieldInfo(typeof(BoolConverter), true)]
        IsReadyToDisconnect = 0x074,

        /// <summary>
        /// One-byte flag. This is the last member, so it has no trailing comma.
        /// </summary>
        [BitFieldInfo(typeof(BoolConverter), false)]
        IsConstantWattsMode = 0x077 // BoolConverter: 1 byte
    }
}
