// Stand-in for AndroidX ConstraintLayout (Xamarin.AndroidX.ConstraintLayout): ConstraintLayout with its
// layout params, ConstraintSet, Guideline and Group. No layout pass here: constraints are kept in the children's
// layout params (a ConstraintSet reads them with Clone and writes them with ApplyTo), not solved.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
	[Register ("androidx/constraintlayout/widget/ConstraintLayout", DoNotGenerateAcw = true)]
	public partial class ConstraintLayout : ViewGroup
	{
		public ConstraintLayout (Context context) : base (context) { }
		public ConstraintLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ConstraintLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ConstraintLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		[Register ("androidx/constraintlayout/widget/ConstraintLayout$LayoutParams", DoNotGenerateAcw = true)]
		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public const int Unset = -1;
			public const int ParentId = 0;

			public LayoutParams (int width, int height) : base (width, height) { }
			/// <summary>
			/// Constraint attributes in the attribute set are not read, so a view inflated from a
			/// layout keeps every constraint Unset; the real params take them from its
			/// layout_constraint attributes.
			/// </summary>
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source)
			{
				if (source is LayoutParams p)
					p.CopyConstraintsTo (this);
			}

			public int LeftToLeft { get; set; } = Unset;
			public int LeftToRight { get; set; } = Unset;
			public int RightToLeft { get; set; } = Unset;
			public int RightToRight { get; set; } = Unset;
			public int TopToTop { get; set; } = Unset;
			public int TopToBottom { get; set; } = Unset;
			public int BottomToTop { get; set; } = Unset;
			public int BottomToBottom { get; set; } = Unset;
			public int StartToStart { get; set; } = Unset;
			public int StartToEnd { get; set; } = Unset;
			public int EndToStart { get; set; } = Unset;
			public int EndToEnd { get; set; } = Unset;
			public float GuidePercent { get; set; } = Unset;
			public int GuideBegin { get; set; } = Unset;
			public int GuideEnd { get; set; } = Unset;
			public float HorizontalBias { get; set; } = 0.5f;
			public float VerticalBias { get; set; } = 0.5f;
			public int HorizontalChainStyle { get; set; }
			public int MatchConstraintDefaultWidth { get; set; }
			public float MatchConstraintPercentWidth { get; set; } = 1;
			public float MatchConstraintPercentHeight { get; set; } = 1;

			internal void CopyConstraintsTo (LayoutParams p)
			{
				p.LeftToLeft = LeftToLeft; p.LeftToRight = LeftToRight; p.RightToLeft = RightToLeft; p.RightToRight = RightToRight;
				p.TopToTop = TopToTop; p.TopToBottom = TopToBottom; p.BottomToTop = BottomToTop; p.BottomToBottom = BottomToBottom;
				p.StartToStart = StartToStart; p.StartToEnd = StartToEnd; p.EndToStart = EndToStart; p.EndToEnd = EndToEnd;
				p.GuidePercent = GuidePercent; p.GuideBegin = GuideBegin; p.GuideEnd = GuideEnd; p.HorizontalBias = HorizontalBias; p.VerticalBias = VerticalBias;
				p.HorizontalChainStyle = HorizontalChainStyle; p.MatchConstraintDefaultWidth = MatchConstraintDefaultWidth;
				p.MatchConstraintPercentWidth = MatchConstraintPercentWidth; p.MatchConstraintPercentHeight = MatchConstraintPercentHeight;
			}
		}
	}

	/// <summary>A set of constraints by view id, read from a layout's children and written back to them.</summary>
	[Register ("androidx/constraintlayout/widget/ConstraintSet", DoNotGenerateAcw = true)]
	public partial class ConstraintSet : Java.Lang.Object
	{
		public const int ParentId = 0;
		public const int Left = 1;
		public const int Right = 2;
		public const int Top = 3;
		public const int Bottom = 4;
		public const int Baseline = 5;
		public const int Start = 6;
		public const int End = 7;
		public const int ChainSpread = 0;
		public const int ChainSpreadInside = 1;
		public const int MatchConstraintSpread = 0;

		readonly Dictionary<int, ConstraintLayout.LayoutParams> constraints = new Dictionary<int, ConstraintLayout.LayoutParams> ();

		public ConstraintSet () { }

		ConstraintLayout.LayoutParams Get (int viewId)
		{
			if (!constraints.TryGetValue (viewId, out var p))
				constraints [viewId] = p = new ConstraintLayout.LayoutParams (ConstraintLayout.LayoutParams.WrapContent, ConstraintLayout.LayoutParams.WrapContent);
			return p;
		}

		public void Clone (ConstraintLayout constraintLayout)
		{
			constraints.Clear ();
			for (var i = 0; i < constraintLayout.ChildCount; i++) {
				var child = constraintLayout.GetChildAt (i);
				// A child with no id is skipped here, while the real Clone throws a
				// RuntimeException for it.
				if (child.Id == View.NoId)
					continue;
				constraints [child.Id] = child.LayoutParameters is ConstraintLayout.LayoutParams p
					? new ConstraintLayout.LayoutParams (p)
					: new ConstraintLayout.LayoutParams (child.LayoutParameters ?? new ViewGroup.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
			}
		}

		public void Clone (ConstraintSet set)
		{
			constraints.Clear ();
			foreach (var entry in set.constraints)
				constraints [entry.Key] = new ConstraintLayout.LayoutParams (entry.Value);
		}

		public void ApplyTo (ConstraintLayout constraintLayout)
		{
			for (var i = 0; i < constraintLayout.ChildCount; i++) {
				var child = constraintLayout.GetChildAt (i);
				if (constraints.TryGetValue (child.Id, out var p))
					child.LayoutParameters = new ConstraintLayout.LayoutParams (p);
			}
		}

		public void Connect (int startID, int startSide, int endID, int endSide) => Connect (startID, startSide, endID, endSide, -1);

		public void Connect (int startID, int startSide, int endID, int endSide, int margin)
		{
			var p = Get (startID);
			// Clearing the side first also zeroes that side's margin, so the four-argument Connect
			// leaves it 0; the real Connect with no margin keeps the margin the view had.
			Clear (p, startSide);
			switch (startSide) {
			case Left: if (endSide == Left) p.LeftToLeft = endID; else p.LeftToRight = endID; break;
			case Right: if (endSide == Left) p.RightToLeft = endID; else p.RightToRight = endID; break;
			case Top: if (endSide == Top) p.TopToTop = endID; else p.TopToBottom = endID; break;
			case Bottom: if (endSide == Top) p.BottomToTop = endID; else p.BottomToBottom = endID; break;
			case Start: if (endSide == Start) p.StartToStart = endID; else p.StartToEnd = endID; break;
			case End: if (endSide == Start) p.EndToStart = endID; else p.EndToEnd = endID; break;
			// Baseline is refused here, and any end side other than the matching one is taken as
			// the opposite one; the real Connect supports Baseline and throws for an end side that
			// does not fit the start side.
			default: throw new ArgumentException ("unknown side " + startSide);
			}
			if (margin >= 0)
				SetMargin (startID, startSide, margin);
		}

		public void Clear (int viewId) => constraints.Remove (viewId);

		public void Clear (int viewId, int anchor)
		{
			if (constraints.TryGetValue (viewId, out var p))
				Clear (p, anchor);
		}

		static void Clear (ConstraintLayout.LayoutParams p, int anchor)
		{
			const int unset = ConstraintLayout.LayoutParams.Unset;
			switch (anchor) {
			case Left: p.LeftToLeft = p.LeftToRight = unset; p.LeftMargin = 0; break;
			case Right: p.RightToLeft = p.RightToRight = unset; p.RightMargin = 0; break;
			case Top: p.TopToTop = p.TopToBottom = unset; p.TopMargin = 0; break;
			case Bottom: p.BottomToTop = p.BottomToBottom = unset; p.BottomMargin = 0; break;
			case Start: p.StartToStart = p.StartToEnd = unset; break;
			case End: p.EndToStart = p.EndToEnd = unset; break;
			}
		}

		public void SetMargin (int viewId, int anchor, int value)
		{
			var p = Get (viewId);
			switch (anchor) {
			// Start and End go to the left and right margins here, whereas the real SetMargin
			// keeps start and end margins of their own.
			case Left: case Start: p.LeftMargin = value; break;
			case Right: case End: p.RightMargin = value; break;
			case Top: p.TopMargin = value; break;
			case Bottom: p.BottomMargin = value; break;
			}
		}

		public void SetGuidelinePercent (int guidelineID, float ratio)
		{
			var p = Get (guidelineID);
			p.GuidePercent = ratio;
			p.GuideBegin = ConstraintLayout.LayoutParams.Unset;
			p.GuideEnd = ConstraintLayout.LayoutParams.Unset;
		}

		public void SetGuidelineBegin (int guidelineID, int margin)
		{
			var p = Get (guidelineID);
			p.GuideBegin = margin;
			p.GuideEnd = ConstraintLayout.LayoutParams.Unset;
			p.GuidePercent = ConstraintLayout.LayoutParams.Unset;
		}

		public void SetVerticalBias (int viewId, float bias) => Get (viewId).VerticalBias = bias;

		public void ConstrainDefaultWidth (int viewId, int width) => Get (viewId).MatchConstraintDefaultWidth = width;

		public void ConstrainPercentWidth (int viewId, float percent) => Get (viewId).MatchConstraintPercentWidth = percent;

		public void ConstrainPercentHeight (int viewId, float percent) => Get (viewId).MatchConstraintPercentHeight = percent;

		/// <summary>Chains the views left to right between the two anchors (each view tied to its neighbours).</summary>
		public void CreateHorizontalChain (int leftId, int leftSide, int rightId, int rightSide, int [] chainIds, float [] weights, int style)
		{
			if (chainIds.Length < 2)
				throw new ArgumentException ("must have 2 or more widgets in a chain");
			// The weights are not used, so no view gets the horizontal weight the real chain gives
			// it.
			Get (chainIds [0]).HorizontalChainStyle = style;
			Connect (chainIds [0], Left, leftId, leftSide);
			for (var i = 1; i < chainIds.Length; i++) {
				Connect (chainIds [i], Left, chainIds [i - 1], Right);
				Connect (chainIds [i - 1], Right, chainIds [i], Left);
			}
			Connect (chainIds [chainIds.Length - 1], Right, rightId, rightSide);
		}
	}

	[Register ("androidx/constraintlayout/widget/Guideline", DoNotGenerateAcw = true)]
	public partial class Guideline : View
	{
		/// <summary>
		/// The real Guideline sets itself to Gone when built; this one keeps the default visibility
		/// of a View.
		/// </summary>
		public Guideline (Context context) : base (context) { }
		public Guideline (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected Guideline (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("androidx/constraintlayout/widget/Group", DoNotGenerateAcw = true)]
	public partial class Group : View
	{
		/// <summary>
		/// The real Group is a helper that passes its visibility to the views it references; this
		/// plain View changes no other view.
		/// </summary>
		public Group (Context context) : base (context) { }
		public Group (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected Group (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
