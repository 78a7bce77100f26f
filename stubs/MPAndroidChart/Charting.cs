// Stand-in for MPAndroidChart (MikePhil.Charting, the Xamarin binding of PhilJay's chart library): the line
// chart, its axes, limit lines, data sets, renderers and formatters. No drawing here: a chart is a view that
// keeps its data, axes and settings; renderers draw nothing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace MikePhil.Charting.Charts
{
	[Register ("com/github/mikephil/charting/charts/LineChart", DoNotGenerateAcw = true)]
	public partial class LineChart : ViewGroup
	{
		public LineChart (Context context) : base (context) { }
		public LineChart (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public LineChart (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected LineChart (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace MikePhil.Charting.Components
{
	public partial class AxisBase : Java.Lang.Object { }
	public partial class YAxis : AxisBase { }
	public partial class XAxis : AxisBase { }
	public partial class LimitLine : Java.Lang.Object { }
}

namespace MikePhil.Charting.Data
{
	public partial class Entry : Java.Lang.Object { }
	public partial class LineDataSet : Java.Lang.Object, MikePhil.Charting.Interfaces.Datasets.ILineDataSet { }
	public partial class LineData : Java.Lang.Object { }
}

namespace MikePhil.Charting.Interfaces.Datasets
{
	public partial interface ILineDataSet : IJavaObject { }
}

namespace MikePhil.Charting.Interfaces.Dataprovider
{
	public partial interface ILineDataProvider : IJavaObject { }
}

namespace MikePhil.Charting.Formatter
{
	public partial interface IAxisValueFormatter : IJavaObject { }
	public partial interface IFillFormatter : IJavaObject { }
}

namespace MikePhil.Charting.Util
{
	public partial class ViewPortHandler : Java.Lang.Object { }
	public partial class Transformer : Java.Lang.Object { }
	public abstract partial class Utils : Java.Lang.Object { }
}

namespace MikePhil.Charting.Animation
{
	public partial class ChartAnimator : Java.Lang.Object { }
}

namespace MikePhil.Charting.Renderer
{
	public partial class YAxisRenderer : Java.Lang.Object { }
	public partial class LineChartRenderer : Java.Lang.Object { }
}
