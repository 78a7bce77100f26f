// Stand-in for MPAndroidChart (MikePhil.Charting, the Xamarin binding of PhilJay's chart library): the line
// chart, its axes, limit lines, data sets, renderers and formatters. No drawing here: a chart is a view that
// keeps its data, axes and settings; its renderers are called by nothing (nothing is drawn) and the viewport
// has no size, so pixel conversions leave values as they are.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MikePhil.Charting.Animation;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using MikePhil.Charting.Interfaces.Dataprovider;
using MikePhil.Charting.Interfaces.Datasets;
using MikePhil.Charting.Renderer;
using MikePhil.Charting.Util;

namespace MikePhil.Charting.Charts
{
	/// <summary>A line chart: its data, axes, legend and description, viewport and renderers.</summary>
	[Register ("com/github/mikephil/charting/charts/LineChart", DoNotGenerateAcw = true)]
	public partial class LineChart : ViewGroup, ILineDataProvider
	{
		public LineChart (Context context) : base (context) { Init (); }
		public LineChart (Context context, IAttributeSet attrs) : base (context, attrs) { Init (); }
		public LineChart (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { Init (); }
		protected LineChart (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { Init (); }

		Transformer leftTransformer;
		Transformer rightTransformer;

		void Init ()
		{
			ViewPortHandler = new ViewPortHandler ();
			Animator = new ChartAnimator ();
			leftTransformer = new Transformer (ViewPortHandler);
			rightTransformer = new Transformer (ViewPortHandler);
			RendererLeftYAxis = new YAxisRenderer (ViewPortHandler, AxisLeft, leftTransformer);
			RendererRightYAxis = new YAxisRenderer (ViewPortHandler, AxisRight, rightTransformer);
			Renderer = new LineChartRenderer (this, Animator, ViewPortHandler);
		}

		public XAxis XAxis { get; } = new XAxis ();
		public YAxis AxisLeft { get; } = new YAxis (YAxis.AxisDependency.Left);
		public YAxis AxisRight { get; } = new YAxis (YAxis.AxisDependency.Right);
		public Legend Legend { get; } = new Legend ();
		public Description Description { get; set; } = new Description ();
		public LineData Data { get; set; }
		public LineData LineData => Data;
		public ViewPortHandler ViewPortHandler { get; private set; }
		public ChartAnimator Animator { get; private set; }
		public LineChartRenderer Renderer { get; set; }
		public YAxisRenderer RendererLeftYAxis { get; set; }
		public YAxisRenderer RendererRightYAxis { get; set; }
		public bool DragEnabled { get; set; } = true;
		public float ExtraBottomOffset { get; set; }
		public bool TouchEnabled { get; private set; } = true;
		public bool ScaleEnabled { get; private set; } = true;
		public bool PinchZoom { get; private set; }
		public bool DrawBorders { get; private set; }
		public int BorderColor { get; private set; } = Color.Black.ToArgb ();
		public bool DrawGridBackground { get; private set; }
		public float VisibleXRangeMaximum { get; private set; } = float.MaxValue;
		public float LowestVisibleX { get; private set; }

		/// <summary>The lowest y the chart shows on the left axis (its minimum once the data is known).</summary>
		public float YChartMin => AxisLeft.AxisMinimum;
		/// <summary>
		/// YChartMin and YChartMax read only the left axis in this stub; the library gives the
		/// lower of both axes' minima and the higher of their maxima.
		/// </summary>
		public float YChartMax => AxisLeft.AxisMaximum;

		public void SetTouchEnabled (bool enabled) => TouchEnabled = enabled;
		public void SetScaleEnabled (bool enabled) => ScaleEnabled = enabled;
		public void SetPinchZoom (bool enabled) => PinchZoom = enabled;
		public void SetDrawBorders (bool enabled) => DrawBorders = enabled;
		public void SetBorderColor (int color) => BorderColor = color;
		public void SetDrawGridBackground (bool enabled) => DrawGridBackground = enabled;
		public void SetVisibleXRangeMaximum (float maxXRange) => VisibleXRangeMaximum = maxXRange;
		/// <summary>
		/// LowestVisibleX is only the last value passed here, and nothing moves; the library moves
		/// the viewport in a posted job and computes the lowest visible x from it.
		/// </summary>
		public void MoveViewToX (float xValue) => LowestVisibleX = xValue;
		public void SetViewPortOffsets (float left, float top, float right, float bottom) => ViewPortHandler.SetOffsets (left, top, right, bottom);

		public Transformer GetTransformer (YAxis.AxisDependency which) => which == YAxis.AxisDependency.Left ? leftTransformer : rightTransformer;

		/// <summary>Recomputes the axes' ranges from the data (where the axis has no fixed minimum or maximum).</summary>
		public void NotifyDataSetChanged ()
		{
			if (Data == null)
				return;
			Data.NotifyDataChanged ();
			foreach (var axis in new [] { AxisLeft, AxisRight }) {
				var sets = Data.DataSets.Where (s => s.AxisDependency == axis.Dependency && s.EntryCount > 0).ToList ();
				// An axis with no non-empty data set keeps its last range in this stub; the
				// library gives such an axis the other axis' data range instead.
				if (sets.Count == 0)
					continue;
				axis.Calculate (sets.Min (s => s.YMin), sets.Max (s => s.YMax));
			}
			var all = Data.DataSets.Where (s => s.EntryCount > 0).ToList ();
			if (all.Count > 0)
				XAxis.Calculate (all.Min (s => s.XMin), all.Max (s => s.XMax));
		}
	}
}

namespace MikePhil.Charting.Components
{
	[Register ("com/github/mikephil/charting/components/ComponentBase", DoNotGenerateAcw = true)]
	public abstract partial class ComponentBase : Java.Lang.Object
	{
		public bool Enabled { get; set; } = true;
		public float XOffset { get; set; } = 5;
		public float YOffset { get; set; } = 5;
		public Typeface Typeface { get; set; }
		public float TextSize { get; set; } = 10;
		public int TextColor { get; set; } = Color.Black.ToArgb ();
	}

	[Register ("com/github/mikephil/charting/components/Legend", DoNotGenerateAcw = true)]
	public partial class Legend : ComponentBase
	{
		public Legend () { }
	}

	[Register ("com/github/mikephil/charting/components/Description", DoNotGenerateAcw = true)]
	public partial class Description : ComponentBase
	{
		public Description () { }

		public string Text { get; set; } = "Description Label";
	}

	[Register ("com/github/mikephil/charting/components/AxisBase", DoNotGenerateAcw = true)]
	public abstract partial class AxisBase : ComponentBase
	{
		readonly List<LimitLine> limitLines = new List<LimitLine> ();
		bool customMinimum;
		bool customMaximum;
		float minimum;
		float maximum;

		public IList<LimitLine> LimitLines => limitLines;
		public IAxisValueFormatter ValueFormatter { get; set; }
		public int GridColor { get; set; } = Color.Gray.ToArgb ();
		public float GridLineWidth { get; set; } = 1;
		public int AxisLineColor { get; set; } = Color.Gray.ToArgb ();
		public float AxisLineWidth { get; set; } = 1;
		public float Granularity { get; set; } = 1;
		public bool GranularityEnabled { get; set; }
		public bool DrawLabels { get; private set; } = true;
		public bool DrawGridLines { get; private set; } = true;
		public bool DrawAxisLine { get; private set; } = true;
		public bool DrawLimitLinesBehindData { get; private set; }
		public int LabelCount { get; private set; } = 6;
		public bool ForceLabels { get; private set; }

		/// <summary>The axis' entries (label values), as last computed.</summary>
		public float [] MEntries { get; set; } = new float [0];
		public int MEntryCount { get; set; }

		public float AxisMinimum {
			get => minimum;
			set { customMinimum = true; minimum = value; }
		}

		public float AxisMaximum {
			get => maximum;
			set { customMaximum = true; maximum = value; }
		}

		public void SetAxisMinValue (float min) => AxisMinimum = min;
		public void SetAxisMaxValue (float max) => AxisMaximum = max;

		public void SetDrawLabels (bool enabled) => DrawLabels = enabled;
		public void SetDrawGridLines (bool enabled) => DrawGridLines = enabled;
		public void SetDrawAxisLine (bool enabled) => DrawAxisLine = enabled;
		public void SetDrawLimitLinesBehindData (bool enabled) => DrawLimitLinesBehindData = enabled;

		public void SetLabelCount (int count, bool force)
		{
			LabelCount = Math.Max (2, Math.Min (25, count));
			ForceLabels = force;
		}

		public void AddLimitLine (LimitLine line) => limitLines.Add (line);
		public void RemoveLimitLine (LimitLine line) => limitLines.Remove (line);

		/// <summary>The label of entry <paramref name="index"/>, through the value formatter.</summary>
		public string GetFormattedLabel (int index)
		{
			if (index < 0 || index >= MEntries.Length)
				return "";
			// With no formatter set, this stub uses the float's own ToString; the library falls
			// back to a default formatter that rounds to the axis' computed decimal digits.
			return ValueFormatter != null ? ValueFormatter.GetFormattedValue (MEntries [index], this) : MEntries [index].ToString ();
		}

		// the range from the data where no minimum or maximum is set, and evenly spaced label entries
		internal void Calculate (float dataMin, float dataMax)
		{
			// The data range is used as it is here for both kinds of axis; the library's y axis
			// widens a range taken from the data by its top and bottom space, ten percent of the
			// range each by default.
			if (!customMinimum)
				minimum = dataMin;
			if (!customMaximum)
				maximum = dataMax;
			if (minimum == maximum) {
				maximum += 1;
				minimum -= 1;
			}
			// Entries are always LabelCount evenly spaced values from minimum to maximum, whatever
			// ForceLabels and Granularity hold: 0 to 10 with 6 labels gives a step of 10 / 5 = 2,
			// so 0, 2, 4, 6, 8, 10. The library spaces them like this only when labels are forced
			// and otherwise rounds the step to a readable interval.
			MEntryCount = LabelCount;
			MEntries = new float [LabelCount];
			var step = (maximum - minimum) / (LabelCount - 1);
			for (var i = 0; i < LabelCount; i++)
				MEntries [i] = minimum + i * step;
		}
	}

	[Register ("com/github/mikephil/charting/components/XAxis", DoNotGenerateAcw = true)]
	public partial class XAxis : AxisBase
	{
		public XAxis () { }

		public XAxisPosition Position { get; set; } = XAxisPosition.Top;
		public bool AvoidFirstLastClipping { get; private set; }

		public void SetAvoidFirstLastClipping (bool enabled) => AvoidFirstLastClipping = enabled;

		public enum XAxisPosition
		{
			Top,
			Bottom,
			BothSided,
			TopInside,
			BottomInside,
		}
	}

	[Register ("com/github/mikephil/charting/components/YAxis", DoNotGenerateAcw = true)]
	public partial class YAxis : AxisBase
	{
		public YAxis (AxisDependency position)
		{
			Dependency = position;
		}

		public AxisDependency Dependency { get; }
		public bool IsDrawTopYLabelEntryEnabled { get; private set; } = true;
		public bool DrawZeroLine { get; private set; }

		public void SetDrawTopYLabelEntry (bool enabled) => IsDrawTopYLabelEntryEnabled = enabled;
		public void SetDrawZeroLine (bool enabled) => DrawZeroLine = enabled;

		// A Java enum in the library: a reference type (callers dispose and null it), one instance each.
		public sealed class AxisDependency : global::Java.Lang.Enum
		{
			AxisDependency () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }

			public static AxisDependency Left { get; } = new AxisDependency ();
			public static AxisDependency Right { get; } = new AxisDependency ();
		}
	}

	[Register ("com/github/mikephil/charting/components/LimitLine", DoNotGenerateAcw = true)]
	public partial class LimitLine : ComponentBase
	{
		float lineWidth = 2;

		public LimitLine (float limit) : this (limit, "") { }

		public LimitLine (float limit, string label)
		{
			Limit = limit;
			Label = label;
			TextColor = Color.Black.ToArgb ();
		}

		public float Limit { get; }
		public string Label { get; set; }
		public int LineColor { get; set; } = Color.Rgb (237, 91, 91).ToArgb ();
		public DashPathEffect DashPathEffect { get; set; }
		public Paint.Style TextStyle { get; set; } = Paint.Style.FillAndStroke;
		public LimitLabelPosition LabelPosition { get; set; } = LimitLabelPosition.RightTop;

		/// <summary>The line's width in dp, held between 0.2 and 12.</summary>
		public float LineWidth {
			get => lineWidth;
			set => lineWidth = Math.Max (0.2f, Math.Min (12, value));
		}

		public enum LimitLabelPosition
		{
			LeftTop,
			LeftBottom,
			RightTop,
			RightBottom,
		}
	}
}

namespace MikePhil.Charting.Data
{
	[Register ("com/github/mikephil/charting/data/Entry", DoNotGenerateAcw = true)]
	public partial class Entry : Java.Lang.Object
	{
		float x;
		float y;

		public Entry () { }

		public Entry (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float GetX () => x;
		public void SetX (float x) => this.x = x;
		public float GetY () => y;
		public void SetY (float y) => this.y = y;
	}

	/// <summary>A line's entries (ordered by x) and how it is drawn.</summary>
	[Register ("com/github/mikephil/charting/data/LineDataSet", DoNotGenerateAcw = true)]
	public partial class LineDataSet : Java.Lang.Object, ILineDataSet
	{
		List<Entry> values;
		readonly List<int> colors = new List<int> { Android.Graphics.Color.Rgb (140, 234, 255).ToArgb () };

		public LineDataSet (IList<Entry> yVals, string label)
		{
			values = yVals == null ? new List<Entry> () : new List<Entry> (yVals);
			Label = label;
			CalcMinMax ();
		}

		public string Label { get; set; }
		public bool Visible { get; set; } = true;
		public YAxis.AxisDependency AxisDependency { get; set; } = YAxis.AxisDependency.Left;
		public float LineWidth { get; set; } = 2.5f;
		public float CircleRadius { get; set; } = 8;
		public float CircleHoleRadius { get; set; } = 4;
		public int FillColor { get; set; } = Android.Graphics.Color.Rgb (140, 234, 255).ToArgb ();
		public int FillAlpha { get; set; } = 85;
		public Android.Graphics.Drawables.Drawable FillDrawable { get; set; }
		public IFillFormatter FillFormatter { get; set; }
		public bool IsDrawFilledEnabled { get; private set; }
		public bool DrawValues { get; private set; } = true;
		public bool DrawCircles { get; private set; } = true;
		public int CircleHoleColor { get; private set; } = Android.Graphics.Color.White.ToArgb ();
		public IList<int> CircleColors { get; } = new List<int> { Android.Graphics.Color.Rgb (140, 234, 255).ToArgb () };
		public Mode LineMode { get; private set; } = Mode.Linear;
		public float YMin { get; private set; }
		public float YMax { get; private set; }
		public float XMin { get; private set; }
		public float XMax { get; private set; }

		public IList<Entry> Values {
			get => values;
			set {
				values = value == null ? new List<Entry> () : new List<Entry> (value);
				NotifyDataSetChanged ();
			}
		}

		public int EntryCount => values.Count;

		/// <summary>The first color of the line.</summary>
		public int Color {
			get => colors [0];
			set {
				colors.Clear ();
				colors.Add (value);
			}
		}

		public void SetColor (int color, int alpha) => Color = (color & 0x00FFFFFF) | (alpha << 24);
		public IList<int> Colors => colors;

		public void SetColor (int color) => Color = color;

		public void SetColors (int [] colors)
		{
			this.colors.Clear ();
			this.colors.AddRange (colors);
		}

		public void SetCircleColor (int color)
		{
			CircleColors.Clear ();
			CircleColors.Add (color);
		}

		public void ResetCircleColors () => CircleColors.Clear ();

		public void SetCircleColorHole (int color) => CircleHoleColor = color;
		public void SetDrawValues (bool enabled) => DrawValues = enabled;
		public void SetDrawCircles (bool enabled) => DrawCircles = enabled;
		public void SetDrawFilled (bool filled) => IsDrawFilledEnabled = filled;
		public void SetMode (Mode mode) => LineMode = mode;

		public Entry GetEntryForIndex (int index) => values [index];

		public bool AddEntry (Entry e)
		{
			if (e == null)
				return false;
			values.Add (e);
			CalcMinMax (e);
			return true;
		}

		/// <summary>Adds the entry at its place by x.</summary>
		public void AddEntryOrdered (Entry e)
		{
			if (e == null)
				return;
			var index = values.FindLastIndex (v => v.GetX () <= e.GetX ());
			values.Insert (index + 1, e);
			CalcMinMax (e);
		}

		/// <summary>The entry whose x is nearest xValue (of those, nearest closestToY unless it is NaN); null when empty.</summary>
		public Entry GetEntryForXValue (float xValue, float closestToY) =>
			values.OrderBy (v => Math.Abs (v.GetX () - xValue))
			      .ThenBy (v => float.IsNaN (closestToY) ? 0 : Math.Abs (v.GetY () - closestToY))
			      .FirstOrDefault ();

		public bool RemoveEntry (Entry e)
		{
			if (e == null || !values.Remove (e))
				return false;
			CalcMinMax ();
			return true;
		}

		public bool RemoveEntryByXValue (float xValue) => RemoveEntry (GetEntryForXValue (xValue, float.NaN));

		public void NotifyDataSetChanged () => CalcMinMax ();

		void CalcMinMax ()
		{
			// With no entries, the extremes stay at MaxValue and -MaxValue, a minimum above the
			// maximum; the library returns early and keeps the previous values.
			YMin = XMin = float.MaxValue;
			YMax = XMax = -float.MaxValue;
			foreach (var e in values)
				CalcMinMax (e);
		}

		void CalcMinMax (Entry e)
		{
			YMin = Math.Min (YMin, e.GetY ());
			YMax = Math.Max (YMax, e.GetY ());
			XMin = Math.Min (XMin, e.GetX ());
			XMax = Math.Max (XMax, e.GetX ());
		}

		public enum Mode
		{
			Linear,
			Stepped,
			CubicBezier,
			HorizontalBezier,
		}
	}

	[Register ("com/github/mikephil/charting/data/LineData", DoNotGenerateAcw = true)]
	public partial class LineData : Java.Lang.Object
	{
		readonly List<ILineDataSet> dataSets;

		public LineData () : this (new ILineDataSet [0]) { }

		public LineData (params ILineDataSet [] dataSets)
		{
			this.dataSets = new List<ILineDataSet> (dataSets);
		}

		public LineData (IList<ILineDataSet> dataSets)
		{
			this.dataSets = new List<ILineDataSet> (dataSets);
		}

		public IList<ILineDataSet> DataSets => dataSets;
		public int DataSetCount => dataSets.Count;
		public int EntryCount => dataSets.Sum (s => s.EntryCount);

		public ILineDataSet GetDataSetByIndex (int index) => index >= 0 && index < dataSets.Count ? dataSets [index] : null;

		public void AddDataSet (ILineDataSet dataSet) => dataSets.Add (dataSet);

		public bool RemoveDataSet (ILineDataSet dataSet) => dataSets.Remove (dataSet);

		/// <summary>Adds the entry to the data set at that index (none there: nothing is added).</summary>
		public void AddEntry (Entry e, int dataSetIndex) => GetDataSetByIndex (dataSetIndex)?.AddEntry (e);

		public void NotifyDataChanged ()
		{
			foreach (var set in dataSets)
				set.NotifyDataSetChanged ();
		}
	}
}

namespace MikePhil.Charting.Interfaces.Datasets
{
	using MikePhil.Charting.Data;

	[Register ("com/github/mikephil/charting/interfaces/datasets/ILineDataSet", "", "MikePhil.Charting.Interfaces.Datasets.ILineDataSetInvoker")]
	public partial interface ILineDataSet : IJavaObject
	{
		string Label { get; set; }
		YAxis.AxisDependency AxisDependency { get; }
		int EntryCount { get; }
		float YMin { get; }
		float YMax { get; }
		float XMin { get; }
		float XMax { get; }
		bool AddEntry (Entry e);
		void NotifyDataSetChanged ();
	}
}

namespace MikePhil.Charting.Interfaces.Dataprovider
{
	[Register ("com/github/mikephil/charting/interfaces/dataprovider/LineDataProvider", "", "MikePhil.Charting.Interfaces.Dataprovider.ILineDataProviderInvoker")]
	public partial interface ILineDataProvider : IJavaObject
	{
		float YChartMin { get; }
		float YChartMax { get; }
		LineData LineData { get; }
	}
}

namespace MikePhil.Charting.Formatter
{
	[Register ("com/github/mikephil/charting/formatter/IAxisValueFormatter", "", "MikePhil.Charting.Formatter.IAxisValueFormatterInvoker")]
	public partial interface IAxisValueFormatter : IJavaObject
	{
		string GetFormattedValue (float value, AxisBase axis);
	}

	[Register ("com/github/mikephil/charting/formatter/IFillFormatter", "", "MikePhil.Charting.Formatter.IFillFormatterInvoker")]
	public partial interface IFillFormatter : IJavaObject
	{
		float GetFillLinePosition (ILineDataSet dataSet, ILineDataProvider dataProvider);
	}
}

namespace MikePhil.Charting.Util
{
	/// <summary>The chart's drawing area; nothing is laid out here, so it is empty but for its offsets.</summary>
	[Register ("com/github/mikephil/charting/utils/ViewPortHandler", DoNotGenerateAcw = true)]
	public partial class ViewPortHandler : Java.Lang.Object
	{
		float offsetLeft, offsetTop, offsetRight, offsetBottom;

		public ViewPortHandler () { }

		internal void SetOffsets (float left, float top, float right, float bottom)
		{
			offsetLeft = left;
			offsetTop = top;
			offsetRight = right;
			offsetBottom = bottom;
		}

		public float OffsetLeft () => offsetLeft;
		public float OffsetTop () => offsetTop;
		public float ContentLeft () => offsetLeft;
		/// <summary>
		/// With no view size here, the right edge is 0 minus the right offset, kept no lower than
		/// the left edge: offsets 10 left and 20 right give max(10, -20) = 10. The library takes
		/// the chart's width minus the right offset.
		/// </summary>
		public float ContentRight () => Math.Max (offsetLeft, 0 - offsetRight);
		public float ContentTop () => offsetTop;
		public float ContentBottom () => Math.Max (offsetTop, 0 - offsetBottom);
	}

	/// <summary>Maps chart values to pixels; the viewport has no size here, so values map to the content origin.</summary>
	[Register ("com/github/mikephil/charting/utils/Transformer", DoNotGenerateAcw = true)]
	public partial class Transformer : Java.Lang.Object
	{
		readonly ViewPortHandler viewPortHandler;

		public Transformer (ViewPortHandler viewPortHandler)
		{
			this.viewPortHandler = viewPortHandler;
		}

		public void PointValuesToPixel (float [] pts)
		{
			// Every pair of values is set to the content's left and bottom edge in this stub,
			// whatever its value; the library maps each pair through the axis' value and offset
			// matrices.
			for (var i = 0; i + 1 < pts.Length; i += 2) {
				pts [i] = viewPortHandler.ContentLeft ();
				pts [i + 1] = viewPortHandler.ContentBottom ();
			}
		}
	}

	/// <summary>The chart library's named colours (packed ARGB ints).</summary>
	[Register ("com/github/mikephil/charting/utils/ColorTemplate", DoNotGenerateAcw = true)]
	public partial class ColorTemplate : Java.Lang.Object
	{
		/// <summary>Holo blue: red 51, green 181, blue 229, opaque.</summary>
		public static int HoloBlue => unchecked ((int) 0xFF33B5E5);
	}

	[Register ("com/github/mikephil/charting/utils/Utils", DoNotGenerateAcw = true)]
	public abstract partial class Utils : Java.Lang.Object
	{
		/// <summary>Device-independent pixels to pixels: at density 1 (no display here) a dp is a pixel.</summary>
		public static float ConvertDpToPixel (float dp) => dp;

		/// <summary>The height of the text in that paint (its font's ascent to descent).</summary>
		public static int CalcTextHeight (Paint paint, string demoText) => (int) Math.Ceiling (paint.TextSize);
	}
}

namespace MikePhil.Charting.Animation
{
	[Register ("com/github/mikephil/charting/animation/ChartAnimator", DoNotGenerateAcw = true)]
	public partial class ChartAnimator : Java.Lang.Object
	{
		public ChartAnimator () { }

		public float PhaseX { get; set; } = 1;
		public float PhaseY { get; set; } = 1;
	}
}

namespace MikePhil.Charting.Renderer
{
	/// <summary>Draws a y axis, its labels and limit lines; nothing draws here, so the chart never calls it.</summary>
	[Register ("com/github/mikephil/charting/renderer/YAxisRenderer", DoNotGenerateAcw = true)]
	public partial class YAxisRenderer : Java.Lang.Object
	{
		public YAxisRenderer (ViewPortHandler viewPortHandler, YAxis yAxis, Transformer trans)
		{
			MViewPortHandler = viewPortHandler;
			MYAxis = yAxis;
			MTrans = trans;
		}

		protected ViewPortHandler MViewPortHandler { get; set; }
		protected YAxis MYAxis { get; set; }
		protected Transformer MTrans { get; set; }
		protected Paint MLimitLinePaint { get; set; } = new Paint ();
		protected Paint MAxisLabelPaint { get; set; } = new Paint ();
		public Transformer Transformer => MTrans;

		public virtual void RenderLimitLines (Canvas c) { }

		protected virtual void DrawYLabels (Canvas c, float fixedPosition, float [] positions, float offset) { }
	}

	/// <summary>Draws the line data sets; nothing draws here, so the chart never calls it.</summary>
	[Register ("com/github/mikephil/charting/renderer/LineChartRenderer", DoNotGenerateAcw = true)]
	public partial class LineChartRenderer : Java.Lang.Object
	{
		public LineChartRenderer (ILineDataProvider chart, ChartAnimator animator, ViewPortHandler viewPortHandler)
		{
			MChart = chart;
			MAnimator = animator;
			MViewPortHandler = viewPortHandler;
		}

		protected ILineDataProvider MChart { get; set; }
		protected ChartAnimator MAnimator { get; set; }
		protected ViewPortHandler MViewPortHandler { get; set; }
		protected Paint MRenderPaint { get; set; } = new Paint ();

		protected virtual void DrawDataSet (Canvas c, ILineDataSet dataSet) { }
	}
}
