/*
 * Declares the asynchronous operations on a wearable reached through a
 * FenreVioProWearableConnection. Each read returns a Task of a data object drawn from two
 * namespaces. Each write takes one data object and returns a Task of FenreVioProCommunication.
 * ReadyToCommunicate and WhenReadyToCommunicateChanged give the same state as a current value and
 * as a stream, so a caller can wait for true before sending requests. HasIndex and the three
 * Num…Files counts are synchronous properties beside the async getters.
 */
using System;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.FitPro.Connection;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.Wearable
{
	public interface FenreVioProWearable
	{
		FenreVioProWearableConnection Connection { get; }
		Shire.Core.FitPro.DataObjects.Version WearableVersion { get;}

		bool ReadyToCommunicate { get; }
		IObservable<bool> WhenReadyToCommunicateChanged { get; }

		/// <summary>
		/// Only GetFileHeader, GetIndex and GetVersion take a force argument, which defaults to
		/// false; the other getters have no such switch.
		/// </summary>
		Task<Shire.Core.RenneRix.DataObjects.FileHeader> GetFileHeader(int fileIndex, bool force = false);
		Task<Shire.Core.FitPro.DataObjects.Index> GetIndex(bool force = false);
		Task<Shire.Core.FitPro.DataObjects.Version> GetVersion(bool force = false);
		Task<Shire.Core.FitPro.DataObjects.User> GetUser();
		Task<Shire.Core.FitPro.DataObjects.Time> GetTime();
		Task<Shire.Core.FitPro.DataObjects.Goal> GetGoal();
		Task<Shire.Core.FitPro.DataObjects.Messages> GetMessages();
		Task<Shire.Core.FitPro.DataObjects.Sleeps> GetSleep();
		Task<Shire.Core.FitPro.DataObjects.SystemSettings> GetSystemSettings();
		Task<Shire.Core.RenneRix.DataObjects.CurrentTotals> GetCurrentTotals();
		Task<Shire.Core.FitPro.DataObjects.OffsetTotals> GetOffsetTotals();
		Task<Shire.Core.RenneRix.DataObjects.DebugData> GetDebugFile();
		/// <summary>
		/// The per-day getters take an int day. The matching …All variants return every day at
		/// once, either as one DailyDays object or as a list.
		/// </summary>
		Task<Shire.Core.RenneRix.DataObjects.DailyDay> GetDailyOneDay(int dayOfWeek);
		Task<Shire.Core.RenneRix.DataObjects.DailyDays> GetDailyAll();
		Task<Shire.Core.RenneRix.DataObjects.DayHours> GetHourForDay(int dayOfWeek);
		Task<List<Shire.Core.RenneRix.DataObjects.DayHours>> GetHourAll();
		Task<Shire.Core.FitPro.DataObjects.HeartRate> GetHeartRateForDay(int day);
		Task<List<Shire.Core.FitPro.DataObjects.HeartRate>> GetHeartRateAll();

		/// <summary>
		/// GetWorkout selects one entry by index; GetWorkouts returns all of them as a list.
		/// </summary>
		Task<Shire.Core.FitPro.DataObjects.Workout> GetWorkout(int workoutIndex);
		Task<List<Shire.Core.FitPro.DataObjects.Workout>> GetWorkouts();
		Task<int> GetBatteryLevel();

		Task<FenreVioProCommunication> SetTime(Shire.Core.FitPro.DataObjects.Time time);
		Task<FenreVioProCommunication> SetGoal(Shire.Core.FitPro.DataObjects.Goal goal);
		Task<FenreVioProCommunication> SetUser(Shire.Core.FitPro.DataObjects.User user);
		Task<FenreVioProCommunication> SetPopup(Shire.Core.FitPro.DataObjects.Popup popup);
		Task<FenreVioProCommunication> SetSystem(Shire.Core.FitPro.DataObjects.SystemSettings system);

		Task<FenreVioProCommunication> SetMessages(Shire.Core.FitPro.DataObjects.Messages messages);

		Task<FenreVioProCommunication> SetOffsetTotals(Shire.Core.FitPro.DataObjects.OffsetTotals offsetTotals);
		Task<FenreVioProCommunication> SetWatchCalibration(Shire.Core.FitPro.DataObjects.WearableWatchCalibrate calibration);

		bool HasIndex { get; }
		int NumHourFiles { get; }
		int NumHeartRateFiles { get; }
		int NumWorkoutFiles { get; }
	}
}
