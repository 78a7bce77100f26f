/*
 * Builds a spinner entry for a workout interval length in minutes, captioned through a localized
 * abbreviated-minutes format string.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    /// <summary>
    /// Used for spinner based workout interval picking
    /// </summary>
    public class WorkoutIntervalSpinnerModel : FenrevioSpinnerModel
    {
        #region Fields

        private int _minutes;
        public int Minutes
        {
            get { return _minutes; }
        }

        #endregion

        #region Constructors

        public WorkoutIntervalSpinnerModel(int index, int minutes)
            : base(index, "")
        {
            _minutes = minutes;
            // This replaces the empty placeholder caption passed to the base constructor, and it
            // is the value that Equals compares.
            Caption = string.Format(AppStrings.minutes_abbreviated_value, _minutes);
        }

        #endregion
    }
}
