/*
 * Identifies each console data field used by the read, set and change APIs by a fixed number, and
 * tags it through BitFieldInfo with a converter name string and a boolean flag. Code keyed on
 * these members sees only the numbers, so the values, not the declaration order, define each
 * field. Numbers are skipped in places, and declarations are not always in numeric order.
 * Converter names are plain strings, so a mistyped name still compiles.
 */
namespace Shire.Core.FitPro.Equipment.Bits
{
    public enum BitField
	{
		#region Begin bits that are supported by both Roads and New Things

		/// <summary>
		/// Kph is zero, so default(BitField) and any uninitialized BitField field equal Kph rather
		/// than meaning no field.
		/// </summary>
		[BitFieldInfo("speedConverter", false)]
		Kph = 0,
		[BitFieldInfo("gradeConverter", false)]
		Grade = 1,
		[BitFieldInfo("resistanceConverter", false)]
		Resistance = 2,
		/// <summary>
		/// One converter name serves many fields; intConverter_2, for instance, is used by Watts,
		/// Rpm, LapTime and others.
		/// </summary>
		[BitFieldInfo("intConverter_2", true)]
		Watts = 3,
		[BitFieldInfo("intConverter_4", true)]
		CurrentDistance = 4,
		[BitFieldInfo("intConverter_2", true)]
		Rpm = 5,
		[BitFieldInfo("intConverter_4", true)]
		Distance = 6,
		[BitFieldInfo("keyConverter", true)]
		KeyObject = 7,
		/// <summary>
		/// No member takes the value 8, so casting 8 to BitField yields an unnamed value that
		/// Enum.IsDefined rejects.
		/// </summary>
		[BitFieldInfo("intConverter_1", false)]
		Volume = 9,
		[BitFieldInfo("pulseConverter", false)]
		Pulse = 10,
		[BitFieldInfo("intConverter_4", true)]
		RunningTime = 11,
		[BitFieldInfo("modeConverter", false)]
		WorkoutMode = 12,
		[BitFieldInfo("caloriesConverter", true)]
		Calories = 13,
		[BitFieldInfo("audioSourceConverter", false)]
		AudioSource = 14,
		[BitFieldInfo("intConverter_2", true)]
		LapTime = 15,
		/// <summary>
		/// ActualKph shares speedConverter with Kph but carries true as the flag where Kph carries
		/// false; ActualIncline and ActualResistance mirror Grade and Resistance the same way.
		/// </summary>
		[BitFieldInfo("speedConverter", true)]
		ActualKph = 16,
		[BitFieldInfo("gradeConverter", true)]
		ActualIncline = 17,
		[BitFieldInfo("resistanceConverter", true)]
		ActualResistance = 18,
		[BitFieldInfo("intConverter_4", true)]
		ActualDistance = 19,
		[BitFieldInfo("intConverter_4", true)]
		CurrentTime = 20,
		[BitFieldInfo("caloriesConverter", true)]
		CurrentCalories = 21,

		[BitFieldInfo("intConverter_4", false)]
		GoalTime = 22,

		/// <summary>
		/// IntervalKph uses intervalDoubleConverter, whereas IntervalRpm and IntervalResistance
		/// further down use intervalIntConverter, and IntervalGrade uses doubleConverter.
		/// </summary>
		[BitFieldInfo("intervalDoubleConverter", true)]
		IntervalKph = 23,
		[BitFieldInfo("intConverter_1", false)]
		Age = 24,
		[BitFieldInfo("doubleConverter", false)]
		Weight = 25,
		[BitFieldInfo("gearConverter", false)]
		Gear = 26,
		[BitFieldInfo("gradeConverter", true)]
		MaxGrade = 27,
		[BitFieldInfo("gradeConverter", true)]
		MinGrade = 28,
		[BitFieldInfo("intConverter_2", false)]
		TransMax = 29,
		[BitFieldInfo("speedConverter", true)]
		MaxKph = 30,
		[BitFieldInfo("speedConverter", true)]
		MinKph = 31,
		/// <summary>
		/// Values 32 and 33 are skipped, so IdleTimeout follows MinKph at 34.
		/// </summary>
		[BitFieldInfo("intConverter_2", false)]
		IdleTimeout = 34,
		[BitFieldInfo("intConverter_2", false)]
		PauseTimeout = 35,
		/// <summary>
		/// These boolConverter fields, like IdleModeLockout later, carry false, while
		/// StartRequested and IsClubUnit carry true.
		/// </summary>
		[BitFieldInfo("boolConverter", false)]
		SystemUnits = 36,
		[BitFieldInfo("boolConverter", false)]
		Gender = 37,
		[BitFieldInfo("stringConverter", false)]
		FirstName = 38,
		[BitFieldInfo("stringConverter", false)]
		LastName = 39,
		[BitFieldInfo("stringConverter", false)]
		UserName = 40,
		[BitFieldInfo("intConverter_2", false)]
		Height = 41,
		[BitFieldInfo("intConverter_1", true)]
		MaxResistanceLevel = 42,
		[BitFieldInfo("doubleConverter", true)]
		MaxWeight = 43,
		[BitFieldInfo("intConverter_4", true)]
		WarmupDistance = 44,
		[BitFieldInfo("intConverter_2", true)]
		WarmupTime = 45,
		[BitFieldInfo("intConverter_2", false)]
		WarmupTimeout = 46,
		[BitFieldInfo("caloriesConverter", true)]
		WarmupCalories = 47,
		[BitFieldInfo("doubleConverter", true)]
		IntervalGrade = 48,
		[BitFieldInfo("intConverter_1", true)]
		MaxPulse = 49,
		/// <summary>
		/// Value 50 is skipped between MaxPulse and WtMaxKph.
		/// </summary>
		[BitFieldInfo("speedConverter", true)]
		WtMaxKph = 51,
		[BitFieldInfo("gradeConverter", true)]
		AverageGrade = 52,
		[BitFieldInfo("gradeConverter", true)]
		WtMaxGrade = 53,
		[BitFieldInfo("intConverter_2", true)]
		AverageWatts = 54,
		[BitFieldInfo("intConverter_2", true)]
		MaxWatts = 55,
		[BitFieldInfo("intConverter_2", true)]
		AverageRpm = 56,
		[BitFieldInfo("intConverter_2", true)]
		MaxRpm = 57,
		[BitFieldInfo("speedConverter", false)]
		KphGoal = 58,
		[BitFieldInfo("gradeConverter", false)]
		GradeGoal = 59,
		[BitFieldInfo("resistanceConverter", false)]
		ResistanceGoal = 60,
		[BitFieldInfo("intConverter_2", false)]
		WattGoal = 61,
		/// <summary>
		/// Value 62 is skipped between WattGoal and RpmGoal.
		/// </summary>
		[BitFieldInfo("intConverter_2", false)]
		RpmGoal = 63,
		[BitFieldInfo("intConverter_4", false)]
		DistanceGoal = 64,
		[BitFieldInfo("intConverter_1", false)]
		PulseGoal = 65,
		[BitFieldInfo("intConverter_4", true)]
		StartUpTime = 66,

		[BitFieldInfo("intConverter_4", true)]
		BeltTotalTime = 67,
		[BitFieldInfo("intConverter_4", true)]
		BeltTotalMeters = 68,
		[BitFieldInfo("intConverter_4", true)]
		MotorTotalDistance = 69,
		[BitFieldInfo("intConverter_4", true)]
		TotalTime = 70,

		[BitFieldInfo("intConverter_2", false)]
		CoolDownTimeout = 71,
		[BitFieldInfo("intConverter_2", true)]
		CoolDownTime = 72,
		[BitFieldInfo("intConverter_4", true)]
		CoolDownDistance = 73,
		[BitFieldInfo("caloriesConverter", true)]
		CoolDownCalories = 74,
		[BitFieldInfo("verticalMeterConverter", true)]
		VerticalMeterNet = 75,
		[BitFieldInfo("verticalMeterConverter", true)]
		VerticalMeterGain = 76,

		[BitFieldInfo("intConverter_2", true)]
		Reps = 77,
		[BitFieldInfo("intConverter_2", true)]
		LeftReps = 78,
		[BitFieldInfo("intConverter_2", true)]
		RightReps = 79,


		[BitFieldInfo("intConverter_2", true)]
		RepLength = 80,
		[BitFieldInfo("intConverter_2", true)]
		RepLeftLength = 81,
		[BitFieldInfo("intConverter_2", true)]
		RepRightLength = 82,
        /// <summary>
        /// BurnRate carries false, while AvgBurnRate and MaxBurnRate carry true with the same
        /// converter.
        /// </summary>
        [BitFieldInfo("burnRateConverter", false)]
        BurnRate = 83,
        [BitFieldInfo("burnRateConverter", true)]
        AvgBurnRate = 84,
        [BitFieldInfo("burnRateConverter", true)]
        MaxBurnRate = 85,

        [BitFieldInfo("intervalIntConverter", true)]
        IntervalRpm = 86,
        [BitFieldInfo("intervalIntConverter", true)]
        IntervalResistance = 87,
		#endregion

		#region Bits not yet supported by Roads brainboard but maybe in the future
		/// <summary>
		/// Values 88 through 93 have no member; this group starts at 94.
		/// </summary>
		[BitFieldInfo("caloriesConverter", false)]
		GoalCalories = 94,
		[BitFieldInfo("boolConverter", false)]
		IdleModeLockout = 95,
		/// <summary>
		/// Declared between 95 and 96 but numbered 107; only the number matters, so moving this
		/// line changes nothing.
		/// </summary>
		[BitFieldInfo("boolConverter", false)]
		SleepTimerState = 107,
		[BitFieldInfo("boolConverter", true)]
		StartRequested = 96,
		[BitFieldInfo("fanStateConverter", false)]
		FanState = 98,
		[BitFieldInfo("intConverter_1", false)]
		ActivationLock = 100,
		/// <summary>
		/// Values 97, 99, 101, 102 and 104 to 106 have no member.
		/// </summary>
		[BitFieldInfo("intConverter_4", true)]
		PausedTime = 103,
		[BitFieldInfo("boolConverter", false)]
		RequireStartRequested = 108,

		[BitFieldInfo("intConverter_2", true)]
		Strokes = 109,
		[BitFieldInfo("intConverter_1", true)]
		StrokesPerMin = 110,
		[BitFieldInfo("intConverter_2", true)]
		FiveHundredSplit = 111,
		[BitFieldInfo("intConverter_2", true)]
		AvgFiveHundredSplit = 112,
		/// <summary>
		/// Values 113 and 114 are skipped, so IsClubUnit jumps to 115.
		/// </summary>
		[BitFieldInfo("boolConverter", true)]
		IsClubUnit = 115,
	    [BitFieldInfo("boolConverter", true)]
	    IsReadyToDisconnect = 116,
		#endregion
    }
}
