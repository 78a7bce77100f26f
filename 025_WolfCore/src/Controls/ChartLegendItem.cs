/*
 * Holds one chart legend entry, pairing a ChartGroupType with its display name and colour; all
 * three are set only in the constructor, since their setters are private.
 */
namespace Wolf.Core.Controls
{
    using System.Drawing;
    using Wolf.Core.Services.WorkoutContainer.Configurations;

    public class ChartLegendItem
    {
        public ChartGroupType GroupType { get; private set; }

        public Color PrimaryColor { get; private set; }

        public string DisplayName { get; private set; }

        public ChartLegendItem(ChartGroupType groupType, string displayName, Color color)
        {
            this.GroupType = groupType;
            this.DisplayName = displayName;
            this.PrimaryColor = color;
        }
    }
}
