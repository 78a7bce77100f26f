/*
 * Builds a spinner entry for a height stored in whole inches, captioned either as feet and inches
 * or as centimeters. The centimeter value is computed once in the constructor. UpdateCaption can
 * be called again later to switch the caption between the two units without rebuilding the entry.
 */
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    public class UnitSpecificHeightSpinnerModel : FenrevioSpinnerModel
    {
        /// <summary>
        /// Holds the height in inches.
        /// </summary>
        private int _inches;

        /// <summary>
        /// Alternative representation of height, which in this case is in centimeters.
        /// </summary>
        private int _cm;

        private readonly string StandardFormatString = "{0}" + AppStrings.ft + " {1} " + AppStrings.inches;

        private readonly string MetricFormatString = "{0} " + AppStrings.cm;

        public UnitSpecificHeightSpinnerModel(int index, int inches, bool isMetric)
            : base(index, "")
        {
            _inches = inches;
            // The cast truncates rather than rounds: 70 inches gives 177.8, which is stored as
            // 177.
            _cm = (int)(inches * 2.54f);
			UpdateCaption(isMetric);
        }

        public void UpdateCaption(bool isMetric)
        {
            if (isMetric)
            {
                UseMetricValue();
            }
            else
            {
                UseStandardValue();
            }
        }

        private void UseStandardValue()
        {
            // For 70 inches, 70 / 12f is 5.83, floored to 5 feet, and the next line leaves 70 - 60
            // = 10 inches.
            int feet = (int)Math.Floor(_inches / 12f);
            var inches = _inches - feet * 12;
            Caption = string.Format(StandardFormatString, feet, inches);
        }

        private void UseMetricValue()
        {
            // Values below 100 are left-padded to four characters so shorter captions line up with
            // three-digit ones; 95 becomes "  95".
            var cm = _cm < 100 ? _cm.ToString().PadLeft(4) : _cm.ToString();
            Caption = string.Format(MetricFormatString, cm);
        }
    }
}
