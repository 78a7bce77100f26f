/*
 * Pairs a position index with a display caption for one spinner entry. ToString returns the
 * caption, and equality and hashing depend on the caption alone.
 */
using System;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    /// <summary>
    /// Base model for spinner based selection
    /// </summary>
    public class FenrevioSpinnerModel
    {
        #region Fields

        private int _index;
        public int Index
        {
            get { return _index; }
            private set { _index = value; }
        }
        private string _caption;
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        #endregion

        #region Constructors

        public FenrevioSpinnerModel(int index, string caption)
        {
            Index = index;
            Caption = caption;
        }

        #endregion

        #region Methods
        public override string ToString()
        {
            return Caption;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FenrevioSpinnerModel;
            // Index is not compared, so two entries at different positions with the same caption
            // count as equal.
            return Caption == other?.Caption;
        }

        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, so hash-based lookups stay consistent
            // with equality. A null caption hashes to 0.
            return Caption?.GetHashCode() ?? 0;
        }

        #endregion
    }
}
