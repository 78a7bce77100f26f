/*
 * Decodes one hour record of activity totals: a 1-byte hour indicator followed by totals that the
 * base Totals class parses with 2-byte fields. LengthOfHour gives the record size, so a caller can
 * step through consecutive hours by offset.
 */
using Shire.Core.FitPro.Communication;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class Hour : Totals
    {
        #region Members

        public const int LengthOfHour = 22;
        public int HourIndicator;

        #endregion
        #region Constructor

        public Hour(FenreVioProCommunication comm, int offset) : base(comm)
        {
            Parse(comm, offset);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The sz argument is ignored: the base always gets a size of 2, starting one byte after
        /// the indicator.
        /// </summary>
        public override void Parse(FenreVioProCommunication comm, int offset = 0, int sz = 3)
        {
            HourIndicator = comm.GetByteAtIndex(offset);
            base.Parse(comm, offset+1, 2);
        }

        public override string FormattedString()
        {
            return $"hour:{HourIndicator} {base.FormattedString()}";
        }

        #endregion
    }
}
