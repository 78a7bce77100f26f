/*
 * Describes one group of chart lines. Its metric lines, color, axis side and legend setting are
 * serialized to JSON, while toggle state and hardware requirements exist only at runtime. The
 * Requires properties tell hardware checks which equipment feature the group needs, derived from
 * GroupType. Views register visibility flags and a legend map; a user tap on the group toggle then
 * pushes the new on or off state to every registered flag and to this group's legend entry. Clear
 * drops those registrations.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Newtonsoft.Json;
using Shire.Core;
using Shire.Core.Charts;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Interfaces;
using Wolf.Core.EventArguments;
using Pelrenia.FitPro1.Bits;
using ChartGroupType = Wolf.Core.Services.WorkoutContainer.Configurations.ChartGroupType;
using AppStrings = Wolf.Core.Resources.AppStrings;

namespace Wolf.Core.Models
{
    public class ChartGroupModel : IHardwareDependent
    {
        public List<ChartMetricConfiguration> Lines { get; set; }

        public ChartGroupType GroupType { get; set; }

        /// <summary>
        /// Read and written as a hex color string in JSON.
        /// </summary>
        [JsonConverter(typeof(HexColorConverter))]
        public Color GroupColor { get; set; }

        public ChartScalerType Scaler { get; set; }

        public bool DisplayLegend { get; set; }

        public bool LeftAxis { get; set; }

        public bool AlwaysDisplay { get; set; }

        /// <summary>
        /// Flags registered by views; each one is set to the group's enabled state on every user
        /// toggle.
        /// </summary>
        public readonly List<INC<bool>> DependentVisibility = new List<INC<bool>>();
        /// <summary>
        /// Legend visibility keyed by group type name. It is held by reference from
        /// RegisterLegendVisibility, so a toggle writes straight into the caller's dictionary.
        /// </summary>
        Dictionary<string, INC<bool>> LegendVisibilityMap;

        /// <summary>
        /// Starts enabled and is not saved with the configuration.
        /// </summary>
        [JsonIgnore]
        public readonly INC<bool> GroupEnabled = new NC<bool>(true);

        /// <summary>
        /// A new command is built on each read.
        /// </summary>
        [JsonIgnore]
        public ICommand ToggleGroup => new MvxCommand<ToggleViewToggledEventArgs>(DoToggleGroup);

        [JsonIgnore]
        public bool IsGoalBased => false;

        [JsonIgnore]
        public bool HideWhenTimeBased => false;

        [JsonIgnore]
        public bool HideWhenDistanceBased => false;

        [JsonIgnore]
        public bool RequiresKph => false;

        [JsonIgnore]
        public bool RequiresIncline => GroupType == ChartGroupType.Incline;

        [JsonIgnore]
        public bool RequiresResistance => GroupType == ChartGroupType.Resistance;

        [JsonIgnore]
        public bool RequiresGear => GroupType == ChartGroupType.Gear;

        [JsonIgnore]
        public bool RequiresHeartMonitor => GroupType == ChartGroupType.HeartRate;

        /// <summary>
        /// Elevation groups need both vertical gain and vertical net data.
        /// </summary>
        [JsonIgnore]
        public bool RequiresVerticalGain => GroupType == ChartGroupType.Elevation;

        [JsonIgnore]
        public bool RequiresVerticalNet => GroupType == ChartGroupType.Elevation;

        [JsonIgnore]
        public bool RequiresFiveHundredSplit => GroupType == ChartGroupType.FiveHundredSplit;

        public ChartGroupModel(ChartGroupType group, Color color, bool displayLegend, bool leftAxis)
        {
            GroupType = group;
            GroupColor = color;
            DisplayLegend = displayLegend;
            LeftAxis = leftAxis;
        }

        void DoToggleGroup(ToggleViewToggledEventArgs eventArgs)
        {
            // Only user taps change state, so a toggle set from code does not propagate to the
            // dependent flags or the legend.
            if (eventArgs.ToggledByUserTap)
            {
                GroupEnabled.Value = eventArgs.On;
                foreach (var visibility in DependentVisibility)
                {
                    visibility.Value = GroupEnabled.Value;
                }

                // Lookup uses GroupType.ToString(), so a Speed group updates the "Speed" entry.
                // Groups with no entry skip the legend, but the map itself must already be
                // registered.
                if (LegendVisibilityMap.ContainsKey(GroupType.ToString()))
                    LegendVisibilityMap[GroupType.ToString()].Value = GroupEnabled.Value;
            }
        }

        public string DisplayName()
        {
            switch (GroupType)
            {
                case ChartGroupType.Speed: return AppStrings.speed;
                case ChartGroupType.Rpm: return AppStrings.cadence;
                case ChartGroupType.Incline: return AppStrings.incline;
                case ChartGroupType.Elevation: return AppStrings.elevation;
                case ChartGroupType.Resistance: return AppStrings.resistance;
                case ChartGroupType.Gear: return AppStrings.resistance;
                case ChartGroupType.HeartRate: return AppStrings.heart_rate;
                case ChartGroupType.FiveHundredSplit: return AppStrings.flipper_five_hundred_split;
                // Group types without a localized name fall back to the enum member's name.
                default: return GroupType.ToString();
            }
        }

        public void RegisterDependentVisibility(INC<bool> dependentVisibility)
        {
            DependentVisibility.Add(dependentVisibility);
        }

        /// <summary>
        /// Replaces any earlier map rather than merging with it.
        /// </summary>
        public void RegisterLegendVisibility(Dictionary<string, INC<bool>> legendVisibility)
        {
            LegendVisibilityMap = legendVisibility;
        }

        /// <summary>
        /// Drops all registered flags and the legend map. A later user toggle needs a fresh
        /// RegisterLegendVisibility first.
        /// </summary>
        public void Clear()
        {
            DependentVisibility.Clear();
            LegendVisibilityMap = null;
        }

        /// <summary>
        /// Returns null rather than a list of bit fields.
        /// </summary>
        [JsonIgnore]
        public IList<BitField> RequiredBitFields { get { return null; } }
    }
}
