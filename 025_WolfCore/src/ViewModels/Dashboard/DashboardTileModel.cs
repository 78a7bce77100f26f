/*
 * Models one dashboard tile and turns a tap on it into an event carrying a snapshot of the tile's
 * values. Its display properties derive from the tile's flags and from an optional workout display
 * model, which falls back to zero or empty text when absent. GetTileType maps a workout id or a
 * navigation string to a tile kind. TileTappedParams carries the tapped values and can also be
 * rebuilt from a string dictionary.
 */
using Shire.Core.Services;
using fenreVio.Api;
using Plugin.Connectivity.Abstractions;
using Wolf.Core.DisplayModels;
using Wolf.Core.Services;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Wolf.Core.Controls;
using Drawing = System.Drawing;
using Wolf.Core.Util;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using fenreVio.Collections;
using Newtonsoft.Json;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.ViewModels.Dashboard
{
    public class DashboardTileModel : MvxViewModel
    {
        public enum TileType
        {
            Workout,
            Favorites,
            DrawMap,
            Manual,
            Program,
            Library,
            Invalid,
            StartProgram,
            Trainer,
            /// <summary>
            /// RecentWorkout and Map share values with Workout and DrawMap, so parsing either alias
            /// name yields the same member.
            /// </summary>
            RecentWorkout = Workout,
            Map = DrawMap
        }

        // ReSharper disable once InconsistentNaming
        private const string Tag = "DashboardTile";

        public string ImageResourceName { get; set; }
        public string ErrorImageResourceName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Category { get; set; }
        public bool HasStartButton { get; set; }
        public TileType Type { get; set; }
        public bool IsAvailable { get; set; }
        public string WorkoutId { get; set; }
        public bool IsMetric { get; set; }
        public bool IsNoWifiWorkout { get; set; }
        public ProgramData ProgramData { get; set; }
        [JsonIgnore]
        public int DashboardIndex { get; set; }

        [JsonIgnore]
        public WorkoutDisplayModel WorkoutDisplay { get; set; }

        /// <summary>
        /// Each of these four reads yields 0 or an empty string when WorkoutDisplay, the field, or
        /// its value is null.
        /// </summary>
        public double CalorieCount => WorkoutDisplay?.Calories?.Value ?? 0;
        public string Duration => WorkoutDisplay?.Duration?.Value ?? string.Empty;
        public double Distance => WorkoutDisplay?.Distance?.Value ?? 0;
        public string DistanceUnits => WorkoutDisplay?.DistanceUnits?.Value ?? string.Empty;

        public bool NonPremiumWorkout => !IsAvailable || IsNoWifiWorkout;
        public Drawing.Color TitleTextColor
        {
            get
            {
                // With a start button the title colour is fixed; otherwise it switches to
                // Named28E1A5 under the same condition as NonPremiumWorkout.
                if (HasStartButton)
                    return Colors.NamedFFFFFFCC;
                return (!IsAvailable || IsNoWifiWorkout) ? Colors.Named28E1A5 : Colors.NamedFFFFFFCC;
            }
        }
        public bool IsPremiumUser
        {
            // The && short-circuit keeps CurrentlyAuthenticatedUser from being read when no user
            // is logged in; any subscription type other than the enum's default value counts as
            // premium.
            get { return fenrevioApi.HasLoggedInUser && fenrevioApi.CurrentlyAuthenticatedUser.SubscriptionType != default(fenreVio.Api.DataObjects.User.SubscriptionTypes); }
        }

        public Drawing.Color DescriptionTextColor
        {
            get { return Drawing.Color.White; }
        }

        /// <summary>
        /// Only the observable side is public, so subscribers can listen to taps but cannot raise
        /// them.
        /// </summary>
        private readonly Subject<TileTappedParams> whenTapped = new Subject<TileTappedParams>();
        public IObservable<TileTappedParams> WhenTapped => whenTapped;

        /// <summary>
        /// Starts as a do-nothing command, so a binding has something to run until a real command
        /// is assigned.
        /// </summary>
        public ICommand ManualWorkoutClicked { get; set; } = new MvxCommand(() => { });

        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public ICommand TileTapped => new MvxCommand(TappedTile);

        protected readonly IConnectivity connectivity;
        protected readonly ILocalSettings localSettings;
        protected readonly IBleRadioStatusService bleRadioStatusService;
        protected readonly IBleConsoleService bleConsoleService;
        protected readonly IFenrevioApiService fenrevioApi;

        /// <summary>
        /// A workout id takes priority over the navigation type. Given workoutId "", whitespace or
        /// null and navigationType "Program", the result is Program. Enum.TryParse is
        /// case-sensitive here, so "program" fails. It also accepts numeric strings. Null or an
        /// unknown name is logged and returns Invalid.
        /// </summary>
        public static TileType GetTileType(string workoutId, string navigationType)
        {
            if (!string.IsNullOrWhiteSpace(workoutId))
                return TileType.Workout;

            TileType tileType;
            if (Enum.TryParse(navigationType, out tileType))
                return tileType;

            Log.Error(Tag, $"Received a bad navigationType in the DashboardTileModel.GetTileType method: {navigationType}");
            return TileType.Invalid;
        }

        public DashboardTileModel(IConnectivity connectivity, ILocalSettings localSettings, IBleRadioStatusService bleRadioStatusService, IBleConsoleService bleConsoleService, IFenrevioApiService fenrevioApi)
        {
            this.connectivity = connectivity;
            this.localSettings = localSettings;
            this.bleRadioStatusService = bleRadioStatusService;
            this.bleConsoleService = bleConsoleService;
            this.fenrevioApi = fenrevioApi;
        }

        private void TappedTile()
        {
            // ProgramId and TrainerId are not set here and stay null, and ProgramData is not
            // carried over.
            var tileParams = new TileTappedParams {
                WorkoutId = WorkoutId,
                Description = Description,
                DashboardIndex = DashboardIndex,
                IsAvailable = IsAvailable,
                IsNoWifiWorkout = IsNoWifiWorkout,
                TileType = Type,
            };
            whenTapped.OnNext(tileParams);
        }
    }

    /// <summary>
    /// Carries the values of a tapped tile to whatever handles the tap.
    /// </summary>
    public class TileTappedParams
    {
        public string WorkoutId { get; set; }
        public string Description { get; set; }
        public int DashboardIndex { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsNoWifiWorkout { get; set; }
        public DashboardTileModel.TileType TileType { get; set; }
        public string ProgramId { get; set; }
        public string TrainerId { get; set; }

        
        /// <summary>
        /// These are the dictionary keys read by the dictionary constructor. DashboardIndex is read
        /// from "tileIndex", not from a key matching the property name.
        /// </summary>
        private const string WorkoutIdKey = "workoutId";
        private const string DescriptionKey = "description";
        private const string DashboardIndexKey = "tileIndex";
        private const string IsAvailableKey = "isAvailable";
        private const string IsNoWifiWorkoutKey = "isNoWifiWorkout";
        private const string ProgramIdKey = "programId";
        private const string TrainerIdKey = "trainerId";

        /// <summary>
        /// Used by object initializers such as the one in TappedTile.
        /// </summary>
        public TileTappedParams()
        {
            
        }

        /// <summary>
        /// Missing keys fall back to "" for the id and description, -1 for the index, false for
        /// both flags, and null for the program and trainer ids. For example,
        /// {"tileIndex":"2","isAvailable":"True"} gives DashboardIndex 2 and IsAvailable true.
        /// bool.Parse ignores case, but a value that int.Parse or bool.Parse cannot read throws
        /// FormatException.
        /// </summary>
        public TileTappedParams(IDictionary<string, string> tileParams, DashboardTileModel.TileType tileType)
        {
            WorkoutId = tileParams.ContainsKey(WorkoutIdKey) ? tileParams[WorkoutIdKey] : "";
            Description = tileParams.ContainsKey(DescriptionKey) ? tileParams[DescriptionKey] : "";
            DashboardIndex = tileParams.ContainsKey(DashboardIndexKey) ? int.Parse(tileParams[DashboardIndexKey]) : -1;
            IsAvailable = tileParams.ContainsKey(IsAvailableKey) ? bool.Parse(tileParams[IsAvailableKey]) : false;
            IsNoWifiWorkout = tileParams.ContainsKey(IsNoWifiWorkoutKey) ? bool.Parse(tileParams[IsNoWifiWorkoutKey]) : false;
            ProgramId = tileParams.ContainsKey(ProgramIdKey) ? tileParams[ProgramIdKey] : null;
            TrainerId = tileParams.ContainsKey(TrainerIdKey) ? tileParams[TrainerIdKey] : null;
            TileType = tileType;
        }
    }
}
