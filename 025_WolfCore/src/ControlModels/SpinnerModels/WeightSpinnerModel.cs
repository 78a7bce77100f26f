using System;
using Wolf.Core.Resources;
using UnitConversion;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    /// <summary>
    /// Used for spinner based weight picking
    /// </summary>
    public class WeightSpinnerModel : FenrevioSpinnerModel
    {
        #region Fields

        private int _weight;

        #endregion

        #region Properties

        /// <summary>
        /// The weight. May be kilos or pounds depending on the unit type.
        /// </summary>
        public int Weight
        {
            get { return _weight; }
        }

        /// <summary>
        /// Gets the weight unit used in this spinner model.
        /// </summary>
        public WeightUnits Units { get; protected set; }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Enum for defining the weight unit used in spinners
        /// </summary>
        public enum WeightUnits
        {
            /// <summary>
            /// Kilograms
            /// </summary>
            Kilograms,

            /// <summary>
            /// Pounds
            /// </summary>
            Pounds,

            /// <summary>
            /// Weight given in pounds, shown in both pounds and kilograms.
            /// </summary>
            BothFromPounds,
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="weight">Weight.</param>
        /// <param name="units">Units. The default value is WeightSpinnerModel.WeightUnits.BothFromPounds</param>
        public WeightSpinnerModel(int index, int weight, WeightUnits units = WeightUnits.BothFromPounds)
            : base(index, "")
        {
            _weight = weight;
            Units = units;

            // Units is stored for every value, but only the three named cases set a caption; any
            // other value returns early and keeps the empty caption passed to the base.
            switch (units)
            {
                default:
                    return;
                case WeightUnits.BothFromPounds:
                    // Pounds are converted to kilograms with one as the last argument, so the
                    // metric half of the caption can differ from the pound value's precision.
                    var kgs = UnitUtil.EnsureKgs(WeightUnit.Pound, weight, 1);
                    // Values below 100 are left-padded to four characters so two-digit and
                    // three-digit weights line up in the spinner list, e.g. 95 becomes "  95"
                    // while 150 stays "150".
                    var weightString = _weight < 100 ? _weight.ToString().PadLeft(4) : _weight.ToString();
                    var kgString = kgs < 100 ? kgs.ToString().PadLeft(4) : kgs.ToString();
                    Caption = string.Format(AppStrings.user_weight_both, weightString, kgString);
                    break;
                case WeightUnits.Kilograms:
                    Caption = string.Format(AppStrings.user_weight_metric, weight);
                    break;
                case WeightUnits.Pounds:
                    Caption = string.Format(AppStrings.user_weight_standard, weight);
                    break;
            }
        }

        #endregion
    }
}
