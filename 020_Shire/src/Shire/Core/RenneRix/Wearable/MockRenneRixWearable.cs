/*
 * Implements FitProWearable from objects held in memory. Every read returns a field set up at
 * construction, and every write stores the argument in place of that field and returns a new
 * MockFitProCommunication. File counts come from the held lists, the overrides shown here never
 * use the connection or adapter passed to the base class, and heart-rate reads throw
 * NotSupportedException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Wearable;
using Shire.Core.RenneRix.DataObjects;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.RenneRix.Wearable
{
    public class MockRenneRixWearable : FitProWearable
    {
        /// <summary>
        /// HasIndex is fixed to true. The file counts follow the held lists, and dayHours and
        /// workouts are created empty and never filled here, so both counts are 0.
        /// </summary>
        public override bool HasIndex => true;
        public override int NumHourFiles => dayHours.Count;
        public override int NumHeartRateFiles => heartRateDay.heartRates.Count;

        public override int NumWorkoutFiles => workouts.Count;

        /// <summary>
        /// Fixed version strings returned by GetVersion; the setter is protected.
        /// </summary>
        public override Version WearableVersion { get; protected set; } = new Version
        {
            CsemLibraryVersion = "0.0.0",
            IconLibraryVersion = "0.0.0",
            Act2ReleaseVersion = "0.0.0"
        };

        /// <summary>
        /// Default-constructed objects that the matching getters return as they are.
        /// </summary>
        private readonly FileHeader header = new FileHeader();
        private readonly Index index = new Index();
        private readonly Sleeps sleeps = new Sleeps();
        private readonly CurrentTotals currentTotals = new CurrentTotals();
        private readonly DebugData debugData = new DebugData();
        /// <summary>
        /// Days starts empty and nothing here adds to it, so GetDailyOneDay fails with
        /// ArgumentOutOfRangeException for any dayOfWeek.
        /// </summary>
        private readonly DailyDays dailyDays = new DailyDays();
        private readonly List<DayHours> dayHours = new List<DayHours>();
        private readonly HeartRateGroup heartRateDay = new HeartRateGroup();
        private readonly List<Workout> workouts = new List<Workout>();
        /// <summary>
        /// Fixed profile values; SetUser replaces the whole object.
        /// </summary>
        private User user = new User
        {
            StrideCm = 100,
            WeightKgTenths = 1010,
            HeightCm = 100,
            IsMale = true,
            Age = 35,
            RestingRmr = 100
        };

        /// <summary>
        /// Captured once at construction and not advanced; only SetTime changes it.
        /// </summary>
        private Time time = new Time(System.DateTime.Now);

        private Goal goal = new Goal
        {
            GoalSteps = 1000
        };

        private Messages messages = new Messages();
        private SystemSettings system = new SystemSettings();
        private OffsetTotals offsetTotals = new OffsetTotals();

        /// <summary>
        /// Seeds one message and gives time a write communication before any getter runs.
        /// </summary>
        public MockRenneRixWearable(FenreVioProWearableConnection connection, FenreVioProConnectionAdapter adapter) : base(connection, adapter)
        {
            CreateMockMessages();

            time.Comm = CreateMockWriteCommunication();
        }

        private void CreateMockMessages()
        {
            // One message at 12:30, enabled for day index 0.
            var message1 = new Message { Text = "Msg 1", Hour = 12, Minute = 30 };
            message1.EnableDay(0, true);
            messages.AddMessage(message1);
        }

        /// <summary>
        /// A new instance per call, so no two writes share a communication object.
        /// </summary>
        private FenreVioProCommunication CreateMockWriteCommunication()
        {
            return new MockFitProCommunication();
        }


        // Grrrr "async" lint is on but MockRenneRixWearable is basically using placeholders, not actual async functions.
        // Silencing this lint will be the simplest way the win the war.
#pragma warning disable 1998
        public override async Task<FileHeader> GetFileHeader(int fileIndex, bool force = false)
        {
            // fileIndex and force are ignored, and every file gets the same header object.
            return header;
        }

        public override async Task<Index> GetIndex(bool force = false)
        {
            return index;
        }

        /// <summary>
        /// force is ignored; the fixed WearableVersion is returned.
        /// </summary>
        public override async Task<Version> GetVersion(bool force = false)
        {
            return WearableVersion;
        }

        public override async Task<User> GetUser()
        {
            return user;
        }

        public override async Task<Time> GetTime()
        {
            return time;
        }

        public override async Task<Goal> GetGoal()
        {
            return goal;
        }


        public override async Task<Messages> GetMessages()
        {
            return messages;
        }

        public override async Task<Sleeps> GetSleep()
        {
            return sleeps;
        }

        public override async Task<SystemSettings> GetSystemSettings()
        {
            return system;
        }

        public override async Task<CurrentTotals> GetCurrentTotals()
        {
            return currentTotals;
        }

        public override async Task<OffsetTotals> GetOffsetTotals()
        {
            return offsetTotals;
        }

        public override async Task<DebugData> GetDebugFile()
        {
            return debugData;
        }


        public override async Task<DailyDay> GetDailyOneDay(int dayOfWeek)
        {
            // Returns the shared DailyDay instance, so changes a caller makes show in later reads.
            return dailyDays.Days[dayOfWeek];
        }

        public override async Task<DailyDays> GetDailyAll()
        {
            return dailyDays;
        }

        public override async Task<DayHours> GetHourForDay(int dayOfWeek)
        {
            return dayHours[dayOfWeek];
        }

        public override async Task<List<DayHours>> GetHourAll()
        {
            // Each GetHourForDay result is discarded; the loop runs zero times while dayHours is
            // empty, and the same list instance is returned.
            for (var i = 0; i < dayHours.Count; i++)
            {
                await GetHourForDay(i);
            }
            return dayHours;
        }

        public override async Task<HeartRate> GetHeartRateForDay(int day)
        {
            // Because the method is async, the exception is stored in the returned Task and
            // surfaces when the caller awaits it.
            throw new System.NotSupportedException();
        }

        public override async Task<List<HeartRate>> GetHeartRateAll()
        {
            throw new System.NotSupportedException();
        }

        public override async Task<Workout> GetWorkout(int workoutIndex)
        {
            // workouts starts empty, so any workoutIndex ends in ArgumentOutOfRangeException
            // inside the returned Task.
            return workouts[workoutIndex];
        }

        public override async Task<List<Workout>> GetWorkouts()
        {
            for (var i = 0; i < workouts.Count; i++)
            {
                await GetWorkout(i);
            }
            return workouts;
        }

        public override async Task<int> GetBatteryLevel()
        {
            return 99;
        }

        public override async Task<FenreVioProCommunication> SetTime(Time time)
        {
            // The caller's object is kept by reference, so later GetTime calls return that same
            // instance and any changes to it show through.
            this.time = time;
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetGoal(Goal goal)
        {
            this.goal = goal;
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetUser(User user)
        {
            this.user = user;
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetPopup(Popup popup)
        {
            // The popup is not stored; only a write communication is returned.
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetSystem(SystemSettings system)
        {
            this.system = system;
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetMessages(Messages messages)
        {
            this.messages = messages;
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetOffsetTotals(OffsetTotals offsetTotals)
        {
            this.offsetTotals = offsetTotals;
            return CreateMockWriteCommunication();
        }

        public override async Task<FenreVioProCommunication> SetWatchCalibration(WearableWatchCalibrate calibration)
        {
            // The calibration is not stored either.
            return CreateMockWriteCommunication();
        }
        #pragma warning restore 1998
    }
}
