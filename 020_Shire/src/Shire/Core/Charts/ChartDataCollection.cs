using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Shire.Core.Charts
{
    /// <summary>
    /// The points of one chart line, (x, y) pairs in x order, that a chart view follows through
    /// CollectionChanged.
    /// </summary>
    public class ChartDataCollection : ObservableCollection<Tuple<double, double>>
    {
        public ChartDataCollection()
        {
        }

        public ChartDataCollection(IEnumerable<Tuple<double, double>> points) : base(points)
        {
        }

        /// <summary>
        /// Adds the points and raises one change (a reset) for all of them.
        /// </summary>
        public void AddRange(IEnumerable<Tuple<double, double>> points)
        {
            CheckReentrancy();

            foreach (var point in points)
                Items.Add(point);

            RaiseReset();
        }

        /// <summary>
        /// Replaces all the points with the given ones, as one change.
        /// </summary>
        public void RemoveAllAndAddList(IEnumerable<Tuple<double, double>> points)
        {
            CheckReentrancy();

            Items.Clear();
            foreach (var point in points)
                Items.Add(point);

            RaiseReset();
        }

        /// <summary>
        /// Drops the points whose key (x) is below the given one, as one change.
        /// </summary>
        public void RemoveDataBeforeKey(double key)
        {
            CheckReentrancy();

            var removed = false;
            for (var i = Items.Count - 1; i >= 0; i--)
            {
                if (Items[i] != null && Items[i].Item1 < key)
                {
                    Items.RemoveAt(i);
                    removed = true;
                }
            }

            if (removed)
                RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
