/*
 * Base for line-chart controllers that own a fixed set of chart metric objects, one per data-set
 * slot, plus the axis and label settings a concrete chart reads. The constructor builds every
 * metric by reflection, passing each its DataSetId and this controller. Derived classes supply the
 * chart view and the axis-range logic, and InitializeChartView runs once, when IsChartInitialized
 * is first set to true. IsMetric pushes a unit change to all metrics, and Dispose tears them down,
 * after which the metric properties can no longer be read.
 */
using System;
using System.Linq.Expressions;

using fenreVio.Collections;
using fenreVio.Formatters;

namespace Shire.Core.Charts
{
    public abstract class BaseLineChartController<TChartMetric>:
        IDisposable
        where TChartMetric: BaseChartMetric
    {
        /// <summary>
        /// Sized by the number of DataSetId names, while the constructor fills indices 0 to 15, so
        /// the enum must have at least sixteen names.
        /// </summary>
        protected TChartMetric[] metrics = new TChartMetric[Enum.GetNames(typeof(BaseChartMetric.DataSetId)).Length];

        public TChartMetric Metric1 { get { return metrics[0]; } }
        public TChartMetric Metric2 { get { return metrics[1]; } }
        public TChartMetric Metric3 { get { return metrics[2]; } }
        public TChartMetric Metric4 { get { return metrics[3]; } }
        public TChartMetric Metric5 { get { return metrics[4]; } }
        public TChartMetric Metric6 { get { return metrics[5]; } }
        public TChartMetric Metric7 { get { return metrics[6]; } }
        public TChartMetric Metric8 { get { return metrics[7]; } }
        /// <summary>
        /// Metric9 and Metric10 sit at 14 and 15, after the six Current slots at 8 to 13, not next
        /// to Metric8 at 7.
        /// </summary>
        public TChartMetric Metric9 { get { return metrics[14]; } }
        public TChartMetric Metric10 { get { return metrics[15]; } }

        public TChartMetric CurrentMetric { get { return metrics[8]; } }
        public TChartMetric CurrentMetric2 { get { return metrics[9]; } }
        public TChartMetric CurrentMetric3 { get { return metrics[10]; } }
        public TChartMetric CurrentMetric4 { get { return metrics[11]; } }
        public TChartMetric CurrentMetric5 { get { return metrics[12]; } }
        public TChartMetric CurrentMetric6 { get { return metrics[13]; } }

        public float? LeftAxisMax { get; set; }
        public float? LeftAxisMin { get; set; }
        public bool LeftAxisIsPercent { get; set; }

        public float? RightAxisMax { get; set; }
        public float? RightAxisMin { get; set; }
        public bool RightAxisIsPercent { get; set; }

        protected const float RefreshRateSeconds = 1.5f;
        protected bool DoRefresh = true;

        private bool _isMetric = true;
        public bool IsMetric 
        { 
            get
            {
                return _isMetric;
            }
            set
            {
                // Only a real change is pushed to the metrics, so setting the same value again
                // does no work.
                if (_isMetric != value)
                {
                    _isMetric = value;

                    metrics.DoForEach( (m) => 
                        {
                            m.IsMetric = value;
                        }, false
                    );
                }
            }  
        }

        protected BaseLineChartController()
        {
            // If TChartMetric has no public constructor accepting a DataSetId and this controller,
            // Activator.CreateInstance throws MissingMethodException and construction fails.
            metrics[0] = Activator.CreateInstance(typeof(TChartMetric), new object[] {BaseChartMetric.DataSetId.Metric1, this}) as TChartMetric;
            metrics[1] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric2, this }) as TChartMetric;
            metrics[2] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric3, this }) as TChartMetric;
            metrics[3] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric4, this }) as TChartMetric;
            metrics[4] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric5, this }) as TChartMetric;
            metrics[5] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric6, this }) as TChartMetric;
            metrics[6] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric7, this }) as TChartMetric;
            metrics[7] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric8, this }) as TChartMetric;

            metrics[8] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Current, this }) as TChartMetric;
            metrics[9] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Current2, this }) as TChartMetric;
            metrics[10] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Current3, this }) as TChartMetric;
            metrics[11] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Current4, this }) as TChartMetric;
            metrics[12] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Current5, this }) as TChartMetric;
            metrics[13] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Current6, this }) as TChartMetric;
            metrics[14] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric9, this }) as TChartMetric;
            metrics[15] = Activator.CreateInstance(typeof(TChartMetric), new object[] { BaseChartMetric.DataSetId.Metric10, this }) as TChartMetric;
        }

        #region Label Utility Functions

        protected const float AddLabelThreshold = 0.75f;
        protected const int LabelCountToAdd = 5;

        protected double lastLabel;
        protected IChartLabelUtil labelUtil;

        private bool _addLabelsEnabled;
        public bool AddLabelsEnabled { get { return _addLabelsEnabled; } }

        /// <summary>
        /// Stores the starting label value and the label helper in protected fields for derived
        /// code, and sets the flag; nothing in this class turns the flag off again.
        /// </summary>
        public void EnableAddLabels(double lastLabel, IChartLabelUtil labelUtil)
        {
            _addLabelsEnabled = true;
            this.lastLabel = lastLabel;
            this.labelUtil = labelUtil;
        }

        public abstract void AdjustXAxisMaxValue(double newIndex);

        #endregion

        public abstract void InitializeChartView();
        protected abstract void SetLeftAxisRange();
        protected abstract void SetRightAxisRange();

        private bool _isChartInitialized;
        public bool IsChartInitialized 
        { 
            get {return _isChartInitialized;}
            // One-way latch: the first true calls InitializeChartView, while false, or true a
            // second time, is ignored.
            set
            {
                if (!_isChartInitialized && value)
                {
                    _isChartInitialized = true;
                    InitializeChartView();
                }
            }
        }

        /// <summary>
        /// Stops refreshing through DoRefresh, drops the label helper, and disposes each metric
        /// before releasing the array.
        /// </summary>
        public virtual void Dispose()
        {
            DoRefresh = false;
            labelUtil = null;

            foreach(var m in metrics)
            {
                m.Dispose();
            }
            metrics = null;
        }
    }
}
