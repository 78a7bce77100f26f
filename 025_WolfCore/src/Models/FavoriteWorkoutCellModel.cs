/*
 * Display data for one favorite-workout cell. Preformatted value and unit strings are joined into
 * display text. An Initialized flag raises InitializedChanged each time it is set.
 */
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class FavoriteWorkoutCellModel
    {
        public string ID { get; set; }
        public string ImageURL { get; set; }
        public string Title { get; set; }
        public string TargetTypeString { get; set; }
        public string TargetValueString { get; set; }
        public string TargetUnitsString { get; set; }
        public string CalsValueString { get; set; }
        public string ElevationGainValueString { get; set; }
        public string ElevationGainUnitsString { get; set; }
        /// <summary> A strength workout (it has no elevation gain to show). </summary>
        public bool IsStrengthWorkout { get; set; }

        /// <summary>
        /// Joins value and unit with a space, so 5 and km give "5 km". The burn and elevation units
        /// are trimmed and lowercased first.
        /// </summary>
        public string TargetValue => string.Format("{0} {1}", TargetValueString, TargetUnitsString);
        public string BurnValue => string.Format("{0} {1}", CalsValueString, AppStrings.queue_item_calories.Trim().ToLower());
        public string ElevationValue => string.Format("{0} {1}", ElevationGainValueString, ElevationGainUnitsString.Trim().ToLower());

        public event EventHandler InitializedChanged;

        bool _initialized;
        public bool Initialized
        {
            get { return _initialized; }
            // Raises the event on every set, even when the value is unchanged, passing null event
            // args.
            set { _initialized = value; OnInitializedChanged();}
        }

        private void OnInitializedChanged()
        {
            InitializedChanged?.Invoke(this, null);
        }
    }
}
