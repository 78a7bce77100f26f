/*
 * A spinner item for a speed and its unit system. The caption shows kph as a whole number and mph
 * to one decimal place.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    public class SpeedSpinnerModel : FenrevioSpinnerModel
    {
        public double Speed { get; protected set; }
        public bool Metric { get; protected set; }

        public SpeedSpinnerModel(int index, double speed, bool isMetric) : base(index, "")
        {
            Speed = speed;
            Metric = isMetric;
            if (isMetric)
            {
                // For example, 12.6 gives "13", which is then put into the kph format.
                var speedMetric = $"{speed:F0}"; // round to nearest whole number
                Caption = string.Format(AppStrings.formatted_kph, speedMetric);
            }
            else
            {
                // For example, 6.27 gives "6.3", which is then put into the mph format.
                var speedImperial = $"{speed:F1}"; // round to nearest tenth
                Caption = string.Format(AppStrings.formatted_mph, speedImperial);
            }
        }
    }
}
