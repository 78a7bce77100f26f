/*
 * Supplies the fill baseline for filled line data sets, so the area under a line fills down to the
 * chart's minimum y.
 */
using System;
using MikePhil.Charting.Formatter;

namespace Shire.Android.Controls.Charts
{
    public class CustomChartFillFormatter : Java.Lang.Object, IFillFormatter
    {
        public float GetFillLinePosition(MikePhil.Charting.Interfaces.Datasets.ILineDataSet dataSet, MikePhil.Charting.Interfaces.Dataprovider.ILineDataProvider dataProvider)
        {
            return dataProvider.YChartMin;
        }
    }
}
