/*
 * Holds the display strings for one log-screen stat: a main value, plus optional left and right
 * side values, each split into value, units and label. StatType names the stat.
 */
namespace Wolf.Core.ControlModels
{
    public class LogScreenStatModel
    {
        public StatInfoLabelType StatType { get; set; }

        /// <summary>
        /// MainValue and MainLabel start out null, unlike the other strings, which start empty.
        /// </summary>
        public string MainValue { get; set; }

        public string MainUnits { get; set; } = string.Empty;

        public string MainLabel { get; set; }

        public string LeftValue { get; set; } = string.Empty;

        public string LeftUnits { get; set; } = string.Empty;

        public string LeftLabel { get; set; } = string.Empty;

        public string RightValue { get; set; } = string.Empty;

        public string RightUnits { get; set; } = string.Empty;

        public string RightLabel { get; set; } = string.Empty;

        /// <summary>
        /// Clears only the six side strings to empty; StatType and the main value, units and label
        /// keep their values.
        /// </summary>
        public void ResetLeftAndRightValues()
        {
            this.LeftValue = string.Empty;
            this.LeftUnits = string.Empty;
            this.LeftLabel = string.Empty;
            this.RightValue = string.Empty;
            this.RightUnits = string.Empty;
            this.RightLabel = string.Empty;
        }
    }
}
