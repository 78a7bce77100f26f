/*
 * Holds one chart series of (x, y) tuples and keeps a chart data set in step with it. Assigning
 * Metric makes the subclass build its data set. When the series is an observable collection, a
 * weak subscription forwards each add, remove and replace to the ThreadConsolidator, which queues
 * them. Resets and unit changes instead rebuild the data set under the consolidator's update lock.
 * Subclasses supply the data-set building, visibility and ApplyDataChanges, and must set
 * ThreadConsolidator before an observable series raises events, since the handlers and rebuilds
 * use it without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.WeakSubscription;
using Shire.Core.Services.Charts;

namespace Shire.Core.Charts
{
    public abstract class BaseChartMetric : IDisposable
    {
        public enum DataSetId
        {
            Metric1,
            Metric2,
            Metric3,
            Metric4,
            Metric5,
            Metric6,
            Metric7,
            Metric8,
            Current,
            Current2,
            Current3,
            Current4,
            Current5,
            Current6,
            Metric9,
            Metric10
        }

        #region Variables
        /// <summary>
        /// Weak subscription to the current series' collection events, replaced each time a
        /// different series is assigned.
        /// </summary>
        protected IDisposable subscription;
        protected IEnumerable<Tuple<double, double>> metric;
        protected bool _showMetric;
        /// <summary>
        /// Starts true, so assigning true to IsMetric before any other value does nothing.
        /// </summary>
        bool _isMetric = true;
        IChartAxisScaler _scaler;
        #endregion

        #region Properties
        public DataSetId MetricId { get; protected set; }
        public string Label { get; set; }

        public IEnumerable<Tuple<double, double>> Metric
        {
            get { return metric; }
            set { SetMetricData(value); }
        }

        public bool ShowMetric
        {
            get { return _showMetric; }
            set { SetShowMetric(value); }
        }

        public IChartAxisScaler Scaler
        {
            get { return _scaler; }
            set { 
                // If the consolidator does not exist yet, only this object keeps the scaler.
                _scaler = value;
                if(ThreadConsolidator != null)
                    ThreadConsolidator.Scaler = value;
            }
        }

        public bool IsMetric
        {
            get { return _isMetric; }
            set
            {
                // Only a real change acts. With ReconstructOnUnitChange set, switching from true
                // to false rebuilds once. Reconstruct's task is not awaited, so the setter returns
                // before the rebuild completes.
                if (_isMetric != value)
                {
                    _isMetric = value;
                    if (ReconstructOnUnitChange)
                        Reconstruct(value);
                }
            }
        }
        public bool ReconstructOnUnitChange { get; set; }

        public BaseDataThreadConsolidator ThreadConsolidator { get; protected set; }
        #endregion

        #region Constructors
        public BaseChartMetric(DataSetId id)
        {
            MetricId = id;
        }
        #endregion

        #region Methods
        protected void SetMetricData(IEnumerable<Tuple<double, double>> value)
        {
            // Reassigning the same instance is ignored, so assigning a plain list again after
            // changing it in place does not rebuild anything.
            if (metric == value)
                return;
            // The old subscription is dropped before the switch, so events from the previous
            // collection no longer reach this metric.
            if (subscription != null)
            {
                subscription?.Dispose();
                subscription = null;
            }
            metric = value;
            // The data set is built before subscribing; changes are forwarded only from that point
            // on.
            InitializeMetricDataSet();
            if (metric is INotifyCollectionChanged)
            {
                // WeakSubscribe keeps the collection from holding this metric alive through its
                // event.
                subscription = (metric as INotifyCollectionChanged)?.WeakSubscribe(CollectionChanged);
            }
        }

        public virtual void Dispose()
        {
            subscription?.Dispose();
            metric = null;
            // Going through the property also clears the consolidator's Scaler, so this must run
            // before the consolidator is disposed and dropped.
            Scaler = null;
            ThreadConsolidator?.Dispose();
            ThreadConsolidator = null;
        }
        #endregion

        #region MUST IMPLEMENT
        public abstract Task ApplyDataChanges();
        public abstract void AdjustXAxisMaxValue(double newIndex);

        protected abstract void InitializeMetricDataSet();

        protected abstract void SetShowMetric(bool value);
        #endregion

        #region Helpers
        protected async Task Reconstruct(bool isMetric)
        {
            // Holding the update lock makes AddData, RemoveData and ReplaceData, which wait on the
            // same semaphore, block until the rebuild finishes.
            await ThreadConsolidator.LockUpdates();
            try
            {
                // Returning here still runs the finally block, so the lock is released even when
                // there is no scaler to update.
                if (Scaler == null)
                    return;

                // The scaler is switched first, so the rebuilt data set uses the new unit system.
                Scaler.IsMetric = isMetric;
                InitializeMetricDataSet();
            }
            finally
            {
                ThreadConsolidator.UnlockUpdates();
            }
        }

        private async Task RebuildDataSet()
        {
            await ThreadConsolidator.LockUpdates();
            try
            {
                InitializeMetricDataSet();
            }
            finally
            {
                ThreadConsolidator.UnlockUpdates();
            }
        }

        /// <summary>
        /// Items in the event args must be Tuple&lt;double, double&gt;, because the consolidator
        /// casts each one.
        /// </summary>
        protected void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ThreadConsolidator.AddData(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    ThreadConsolidator.RemoveData(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Move:
                    throw new NotImplementedException("Chart entry move not yet implemented");
                case NotifyCollectionChangedAction.Replace:
                    ThreadConsolidator.ReplaceData(e.OldItems, e.NewItems);
                    break;
                // The rebuild task is not awaited, so this handler returns before the rebuild runs
                // under the lock.
                case NotifyCollectionChangedAction.Reset:
                    // A reset rebuilds the data set from the current contents of the collection.
                    RebuildDataSet();
                    break;
                default:
                    // Other actions are ignored.
                    return;
            }
        }
        #endregion
    }
}
