/*
 * Builds a spinner item whose Caption, computed once in the constructor, shows a height in
 * centimetres, in feet and inches, or in both. Height and Units keep the constructor's inputs, and
 * the empty caption passed to the base is replaced at once.
 */
namespace Wolf.Core.ControlModels.SpinnerModels
{
    using System;

    using Wolf.Core.Resources;

    public class HeightSpinnerModel : FenrevioSpinnerModel
    {
        public enum HeightUnits { Centimeters, Inches, BothFromInches }

        private int _height;

        public int Height => _height;

        public HeightUnits Units { get; protected set; }

        public HeightSpinnerModel(int index, int height, HeightUnits units = HeightUnits.BothFromInches) : base(index, "")
        {
            _height = height;
            Units = units;

            switch (units)
            {
                case HeightUnits.BothFromInches:
                    // The float product is truncated: 70 inches gives 177 cm and 5 ft 10 in. 65
                    // inches gives 165 cm and 5 ft 5 in, with the 5 padded to "  5" so that
                    // single-digit inches take three characters.
                    var cms = (int)(height * 2.54f);
                    var feetInches = GetHeightFromInches(Height);

                    var inchesString = feetInches.Item2 < 10 ? feetInches.Item2.ToString().PadLeft(3) : feetInches.Item2.ToString();
                    var metricString = cms < 100 ? cms.ToString().PadLeft(4) : cms.ToString();

                    Caption = string.Format(AppStrings.user_height_both, feetInches.Item1, inchesString, metricString);
                    break;
                case HeightUnits.Centimeters:
                    Caption = string.Format(AppStrings.user_height_metric, Height);
                    break;
                case HeightUnits.Inches:
                    feetInches = GetHeightFromInches(Height);
                    Caption = string.Format(AppStrings.user_height_standard, feetInches.Item1, feetInches.Item2);
                    break;
            }
        }

        private Tuple<int, int> GetHeightFromInches(int inches)
        {
            // A zero or negative height yields 0 ft 0 in rather than negative parts.
            if (inches <= 0)
            {
                return new Tuple<int, int>(0, 0);
            }

            var feet = inches / 12;
            var remainingInches = inches % 12;
            return new Tuple<int, int>(feet, remainingInches);
        }
    }
}
