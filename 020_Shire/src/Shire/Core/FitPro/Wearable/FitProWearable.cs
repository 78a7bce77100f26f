/*
 * Reads and writes typed device data through a connection adapter: each call builds a request
 * object, the adapter fetches it, and the filled request is parsed into the result type. Before
 * normal reads and writes, CheckReadyToCommunicate makes sure InitIndexes has loaded the device
 * index and version once. Those initial loads pass force=true so they skip that check and do not
 * recurse into it. The cached index supplies the location for every later request, and the first
 * Day file header is cached to give daily data its year. Readiness changes go out through a
 * subject, so callers that arrive during initialization wait for the next value.
 */
using fenreVio.Logger;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.DataObjects;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using GeoCoordinatePortable;
using System.Reactive.Subjects;
using System;
using Acr.DeviceInfo;
using Pelrenia.FitPro1.Communication;
using Shire.Core.RenneRix.DataObjects;
using Index = Shire.Core.FitPro.DataObjects.Index;
using Version = Shire.Core.FitPro.DataObjects.Version;

namespace Shire.Core.FitPro.Wearable
{
	public class FitProWearable : IDisposable, FenreVioProWearable
	{
		/// <summary>
		/// Backing field for ReadyToCommunicate; set to true only after InitIndexes has loaded both
		/// index and version.
		/// </summary>
		private bool _readyToCommunicate;
		protected readonly FenreVioProConnectionAdapter adapter;
		private IDisposable readyToCommunicateSubscriber;
		private IDisposable disconnectSubscriber;
		/// <summary>
		/// Header of the first Day file, fetched lazily by VerifyHaveDayFileHeader and never
		/// cleared, so every daily parse uses the year from that first fetch.
		/// </summary>
		private FileHeader dailyDayFileHeader;
		/// <summary>
		/// Null until InitIndexes succeeds; every read and write request is built against it.
		/// </summary>
		private Index index;
		/// <summary>
		/// True only while InitIndexes is running, so concurrent callers wait for readiness instead
		/// of starting a second initialization.
		/// </summary>
		private bool initializing;

		protected readonly Subject<bool> whenReadyToCommunicateChanged = new Subject<bool>();
		public FenreVioProWearableConnection Connection { get; }
		public virtual Version WearableVersion { get; protected set; }
		public IObservable<bool> WhenReadyToCommunicateChanged
		{
			get { return whenReadyToCommunicateChanged; }
		}

		public bool ReadyToCommunicate
		{
			get
			{
				return _readyToCommunicate;
			}
			// Every assignment is published, including repeated or false values, which is what
			// waiting callers in CheckReadyToCommunicate receive.
			set
			{
				_readyToCommunicate = value;
				whenReadyToCommunicateChanged.OnNext (_readyToCommunicate);
			}
		}

		public FitProWearable(FenreVioProWearableConnection connection, FenreVioProConnectionAdapter adapter)
		{
			Connection = connection;
			this.adapter = adapter;
		}

		/// <summary>
		/// Either subscription may be null; the null-conditional calls skip those.
		/// </summary>
		public void Dispose()
		{
			readyToCommunicateSubscriber?.Dispose ();
			disconnectSubscriber?.Dispose ();
		}

		/// <summary>
		/// Returns at once when already ready. The index must be loaded before the version, because
		/// GetVersion builds its request from the index field. If either fetch throws, the finally
		/// block still clears initializing and readiness stays false, so the next call tries again.
		/// </summary>
		public async Task InitIndexes()
		{
			if (ReadyToCommunicate)
				return;

			initializing = true;
			try {
				index = await GetIndex (true);
				WearableVersion = await GetVersion (true);
				ReadyToCommunicate = true;
			} finally {
				initializing = false;
			}
		}

		/// <summary>
		/// force=true skips the readiness check, which lets this run during initialization.
		/// </summary>
		public virtual async Task<FileHeader> GetFileHeader(int fileIndex, bool force = false)
		{
			Log.Trace ("FitPro", "get file header");
			if (!force)
				await CheckReadyToCommunicate ();
			
			FenreVioProCommunication comm = FileHeader.CreateReadRequest(fileIndex);
			await adapter.Fetch (comm);
			return new FileHeader (comm);
		}

		public virtual async Task<Index> GetIndex(bool force = false)
		{
			if (!force)
				await CheckReadyToCommunicate ();

			// File 0 is read as the header of the index file; that header sizes the index request
			// and is handed to the parser.
			FileHeader header = await GetFileHeader (0, force);
			Log.Trace ("FitPro", "get index");
			FenreVioProCommunication comm = Index.CreateReadRequest (header);
			await adapter.Fetch (comm);
			return new Index (comm, header);
		}

		public virtual async Task<Version> GetVersion(bool force = false)
		{
			Log.Trace ("FitPro", "get version");
			if (!force)
				await CheckReadyToCommunicate ();

			// Uses the index field rather than a parameter; during initialization it is the index
			// just loaded.
			FenreVioProCommunication comm = Version.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new Version (comm);
		}

		public virtual async Task<User> GetUser()
		{
			Log.Trace ("FitPro", "get user");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = User.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new User (comm);
		}

		public virtual async Task<Time> GetTime()
		{
			Log.Trace ("FitPro", "get time");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = Time.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new Time (comm);
		}

		public virtual async Task<Goal> GetGoal()
		{
			Log.Trace ("FitPro", "get goal");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = Goal.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new Goal (comm);
		}

		public virtual async Task<Messages> GetMessages()
		{
			Log.Trace ("FitPro", "get messages");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = Messages.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new Messages (comm);
		}

		public virtual async Task<Sleeps> GetSleep()
		{
			Log.Trace ("FitPro", "get sleep");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = Sleeps.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new Sleeps (comm);
		}

		public virtual async Task<SystemSettings> GetSystemSettings()
		{
			Log.Trace ("FitPro", "get system settings");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = SystemSettings.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new SystemSettings (comm);
		}

		public virtual async Task<CurrentTotals> GetCurrentTotals()
		{
			Log.Trace ("FitPro", "get current totals");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = CurrentTotals.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new CurrentTotals (comm);
		}

		public virtual async Task<OffsetTotals> GetOffsetTotals()
		{
			Log.Trace ("FitPro", "get offset totals");
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = OffsetTotals.CreateReadRequest (index);
			await adapter.Fetch (comm);
			return new OffsetTotals (comm);
		}

		public virtual async Task<DebugData> GetDebugFile()
		{
			await CheckReadyToCommunicate ();
			// Takes the first Debug entry from the index.
			FileHeader fileHeader = await GetFileHeader (index.GetIndexesForFileType (Index.FileType.Debug) [0], false);

			Log.Trace ("FitPro","get debug file");
			// A header reporting 44 bytes or fewer returns an empty DebugData and skips fetching
			// the body.
			if (fileHeader.FileSize <= 44)
				return new DebugData ();

			FenreVioProCommunication comm = DebugData.CreateReadRequest (index, fileHeader);
			await adapter.Fetch (comm);
			return new DebugData (comm, fileHeader);
		}

		public virtual async Task<DailyDay> GetDailyOneDay(int dayOfWeek)
		{
			Log.Trace ("FitPro","get daily one day - "+dayOfWeek);
			await CheckReadyToCommunicate ();
			await VerifyHaveDayFileHeader ();

			FenreVioProCommunication comm = DailyDay.CreateReadRequest (index, dayOfWeek);
			await adapter.Fetch (comm);
			// The year from the cached day header's modification date is passed to the parser.
			return new DailyDay (comm, dailyDayFileHeader.DateModified.Year);
		}

		public virtual async Task<DailyDays> GetDailyAll()
		{
			Log.Trace ("FitPro","get daily all");
			await CheckReadyToCommunicate ();
			await VerifyHaveDayFileHeader ();

			FenreVioProCommunication comm = DailyDays.CreateReadRequest (index);
			await adapter.Fetch (comm);

			return new DailyDays (comm, dailyDayFileHeader.DateModified.Year);
		}

		public virtual async Task<DayHours> GetHourForDay(int dayOfWeek)
		{
			Log.Trace ("FitPro","get hours for day - "+dayOfWeek);
			await CheckReadyToCommunicate ();

			FenreVioProCommunication comm = DayHours.CreateReadRequest (index, dayOfWeek);
			await adapter.Fetch (comm);

			return new DayHours (comm);
		}

		public virtual async Task<List<DayHours>> GetHourAll()
		{
			Log.Trace ("FitPro","get all hours for every day");
			await CheckReadyToCommunicate ();

			List<DayHours> days = new List<DayHours> ();
			// Days 0 through 6 are fetched one after another, each call repeating the readiness
			// check.
			for (int i = 0; i < 7; i++) 
			{
				DayHours d = await GetHourForDay (i);
				days.Add (d);
			}

			return days;
		}

		public virtual async Task<Workout> GetWorkout(int workoutIndex)
		{
			//Always have to check first.
			await CheckReadyToCommunicate ();

			//Get workout data, store in communication object.
			FenreVioProCommunication comm = Workout.CreateReadRequest (this.index, workoutIndex);
			await this.adapter.Fetch (comm);

			//Create workout object from communications
			return new Workout (comm);
		}

		public virtual async Task<List<Workout>> GetWorkouts()
		{
			Log.Trace ("FitPro","get workouts");
			await CheckReadyToCommunicate ();
			List<Workout> workouts = new List<Workout> ();
			// Only the length of this array is used; GetWorkout receives the loop position, so
			// three Workout entries lead to reads of 0, 1 and 2.
			int[] workoutIndexes = this.index.GetIndexesForFileType (Index.FileType.Workout);

			for (int i = 0; i < workoutIndexes.Length; i++) 
			{
				Workout w = await GetWorkout (i);
				workouts.Add (w);
			}

			return workouts;
		}

		/// <summary>
		/// Goes straight to the connection, with no readiness check and no adapter request.
		/// </summary>
		public virtual async Task<int> GetBatteryLevel()
		{
			Log.Trace ("FitPro","get battery level");
			return await Connection.GetBatteryLevel ();
		}

		/// <summary>
		/// Shared path for every setter: the object builds its own write request from the index,
		/// and the fetched communication is returned to the caller.
		/// </summary>
		private async Task<FenreVioProCommunication> WriteItem(IWearableDataObjectWriter obj)
		{
			Log.Trace ("FitPro","set "+ obj.GetType().Name+" - "+obj);
			await CheckReadyToCommunicate ();
			FenreVioProCommunication comm = obj.CreateWriteRequest (index);
			return await this.adapter.Fetch (comm);
		}

		public virtual async Task<FenreVioProCommunication> SetTime(Time time)
		{
			return await WriteItem (time);
		}

		public virtual async Task<FenreVioProCommunication> SetGoal(Goal goal)
		{
			return await WriteItem (goal);
		}

		public virtual async Task<FenreVioProCommunication> SetUser(User user)
		{
			return await WriteItem (user);
		}

		public virtual async Task<FenreVioProCommunication> SetPopup(Popup popup)
		{
			return await WriteItem (popup);
		}

		public virtual async Task<FenreVioProCommunication> SetSystem(SystemSettings system)
		{
			return await WriteItem(system);
		}

		public virtual async Task<FenreVioProCommunication> SetMessages(Messages messages)
		{
			return await WriteItem(messages);
		}

		public virtual async Task<FenreVioProCommunication> SetOffsetTotals(OffsetTotals offsetTotals)
		{
			return await WriteItem (offsetTotals);
		}

		/// <summary>
		/// The header is fetched only on the first call; later calls return the cached one.
		/// </summary>
		private async Task<FileHeader> VerifyHaveDayFileHeader()
		{
			if (dailyDayFileHeader == null)
				dailyDayFileHeader = await GetFileHeader (index.GetIndexesForFileType (Index.FileType.Day) [0]);

			return dailyDayFileHeader;
		}

		/// <summary>
		/// Resolves readiness in one of three ways. If already ready, it completes at once. If
		/// another call is initializing, it takes the next published readiness value within 10
		/// seconds and otherwise faults with a timeout. If neither holds, it runs InitIndexes
		/// itself, and any exception from it propagates.
		/// </summary>
		private async Task CheckReadyToCommunicate()
		{
			TaskCompletionSource<bool> readyTask = new TaskCompletionSource<bool> ();

			if (ReadyToCommunicate) {
				readyTask.SetResult (true);

			} else if (initializing) {
				WhenReadyToCommunicateChanged.Take (1).Timeout (TimeSpan.FromSeconds(10)).Subscribe (readyTask.SetResult, readyTask.SetException);

			} else {
				await InitIndexes ();
				readyTask.SetResult (true);

			}

			await readyTask.Task;
		}

		public virtual bool HasIndex
		{
			// True when an index is loaded and its first Time entry is not -1, the marker the
			// count properties also treat as "no files of this type".
			get{ return index != null && !(index.GetIndexesForFileType (Index.FileType.Time) [0] == -1); }
		}

		/// <summary>
		/// Returns the number of Hour entries, or 0 when no index is loaded or the first entry is
		/// -1; for example {-1} gives 0 and {4, 5} gives 2.
		/// </summary>
		public virtual int NumHourFiles
		{
			get
			{ 
				if (index != null) 
				{
					int[] hourIndexes = index.GetIndexesForFileType (Index.FileType.Hour);
					if (hourIndexes [0] != -1)
						return hourIndexes.Length;
				}

				return 0;
			}
		}

		/// <summary>
		/// Same rule as NumHourFiles, applied to HeartRate entries.
		/// </summary>
		public virtual int NumHeartRateFiles
		{
			get
			{ 
				if (index != null) 
				{
					int[] heartrateIndexes = index.GetIndexesForFileType (Index.FileType.HeartRate);
					if (heartrateIndexes [0] != -1)
						return heartrateIndexes.Length;
				}

				return 0;
			}
		}

		/// <summary>
		/// Same rule as NumHourFiles, applied to Workout entries.
		/// </summary>
		public virtual int NumWorkoutFiles
		{
			get
			{ 
				if (index != null) 
				{
					int[] workoutIndexes = index.GetIndexesForFileType (Index.FileType.Workout);
					if (workoutIndexes [0] != -1)
						return workoutIndexes.Length;
				}

				return 0;
			}
		}
	}
}
