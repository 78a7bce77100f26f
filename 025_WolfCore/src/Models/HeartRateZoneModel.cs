/*
 * One heart-rate zone: the floor value where the zone starts, a display name and a color.
 */
using System.Drawing;
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class HeartRateZoneModel
    {
        public double ZoneFloor { get; set; }
        public string ZoneName { get; set; }
        public Color ZoneColor { get; set; }

        /// <summary>
        /// Lets subclasses supply the name text directly.
        /// </summary>
        protected HeartRateZoneModel(float floor, string name, Color color)
        {
            ZoneColor = color;
            ZoneFloor = floor;
            ZoneName = name;
        }

        /// <summary>
        /// Builds the name by inserting the zone number into the localized zone template.
        /// </summary>
        public HeartRateZoneModel(float floor, int number, Color color)
        {
            ZoneColor = color;
            ZoneFloor = floor;
            ZoneName = string.Format(AppStrings.heart_rate_zone, number);
        }
    }
}
