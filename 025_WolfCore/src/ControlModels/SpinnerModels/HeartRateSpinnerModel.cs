/*
 * A spinner item for a heart rate in bpm. Its caption is built from the bpm value after the base
 * type is given an empty caption.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    public class HeartRateSpinnerModel : FenrevioSpinnerModel
    {
        private readonly int _bpm;

        public int Bpm => _bpm;

        public HeartRateSpinnerModel(int index, int bpm) : base(index, "")
        {
            _bpm = bpm;
            Caption = string.Format(AppStrings.settings_maxhr_my_max_heart_rate_bpm, _bpm);
        }
        /// <summary>
        /// The format gets bpm as argument 0. For example, "{0} bpm" with 180 gives "180 bpm".
        /// </summary>
        public HeartRateSpinnerModel(int index, int bpm, string labelFormat) : base(index, "")
        {
            _bpm = bpm;
            Caption = string.Format(labelFormat, _bpm);
        }
    }
}
