/*
 * Draws a horizontal, pill-shaped progress bar split into NumberOfSlots + 1 sections with gaps of
 * SlotPixelWidth pixels between them. The first SectionsFilled sections use FillColor and the rest
 * EmptyColor. Setters for colors, slot count and gap width call Refresh, which rebuilds both
 * paints and invalidates; SectionsFilled only invalidates because the paints are unchanged. OnDraw
 * walks the sections left to right, and DrawSection splits each one at its midpoint, drawing a
 * rounded cap at the outer ends and slanted edges beside each gap.
 */
#region

using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

#endregion

namespace Wolf.Android.Controls
{
	public class SlottedProgressBar : View
	{
		private int _numberOfSlots = 3;
		public int NumberOfSlots 
		{
			get { return _numberOfSlots; }
			set
			{
				_numberOfSlots = value;
				Refresh();
			}
		}

		private int _slotPixelWidth = 2;
		public int SlotPixelWidth
		{
			get { return _slotPixelWidth; }
			set
			{
				_slotPixelWidth = value;
				Refresh();
			}
		}

		private int _sectionsFilled = 0;
		private Color _fillColor = new Color(0, 105, 210);
		private Color _emptyColor = new Color(20, 20, 20);

		public Color FillColor
		{
			get { return _fillColor; }
			set
			{
				_fillColor = value;
				Refresh();
			}
		}

		public Color EmptyColor
		{
			get { return _emptyColor; }
			set
			{
				_emptyColor = value;
				Refresh();
			}
		}

		public int SectionsFilled 
		{ 
			get { return _sectionsFilled; }
			set
			{
				// Clamped only from above: with 3 slots a value of 9 becomes 4. Values of 0 or
				// below leave every section empty, since OnDraw fills section i only when i <=
				// SectionsFilled.
				_sectionsFilled = value > numberOfSections ? numberOfSections : value;
				Invalidate();
			}
		}

		private int numberOfSections { get { return NumberOfSlots + 1; } }

		/// <summary>
		/// The end caps are circles spanning the full height, and the slant shifts each angled edge
		/// by a quarter of the height at top and bottom.
		/// </summary>
		private float capRadius { get { return Height / 2f; } }
		private float slantOffset { get { return capRadius / 2f; } }

		private float widthMinusSlots { get { return Width - (NumberOfSlots * SlotPixelWidth); } }
		/// <summary>
		/// Example: a Width of 300 with 3 slots of 2 px gives 294 / 4 = 73.5 px per section.
		/// </summary>
		private float sectionSize { get { return widthMinusSlots / numberOfSections; } }

		private Paint FillPaint;
		private Paint EmptyPaint;

		#region Constructors

		/// <summary>
		/// Runtime wrapper constructor; Init is skipped, so the paints stay null until
		/// OnAttachedToWindow calls Refresh.
		/// </summary>
		public SlottedProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SlottedProgressBar(Context context) : base(context) { Init(); }
		public SlottedProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
		public SlottedProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }
		public SlottedProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(); }

		#endregion

		private void Init()
		{
			SetBackgroundColor(Color.Transparent);
			SetWillNotDraw(false);

			Refresh();
		}

		private void Refresh()
		{
			FillPaint = new Paint();
			FillPaint.Color = FillColor;
			FillPaint.AntiAlias = true;
			FillPaint.SetStyle(Paint.Style.Fill);

			EmptyPaint = new Paint();
			EmptyPaint.Color = EmptyColor;
			EmptyPaint.AntiAlias = true;
			EmptyPaint.SetStyle(Paint.Style.Fill);

			Invalidate();
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			// Skips drawing until layout has given the view a size, since sectionSize and
			// capRadius would be zero.
			if (Width == 0 || Height == 0) return;

			float startX = 0;
			for (int i = 1; i <= numberOfSections; ++i)
			{
				var isLeftCap = i == 1;
				var isRightCap = i == numberOfSections;
				var paint = i <= SectionsFilled ? FillPaint : EmptyPaint;
				float endX = startX + sectionSize;
				DrawSection(canvas, paint, startX, endX, isLeftCap, isRightCap);
				// With the numbers above the sections span 0–73.5, 75.5–149, 151–224.5 and
				// 226.5–300, so the last one ends exactly at Width.
				startX = endX + SlotPixelWidth; // start at the end of the section plus pixel space of a "slot"
			}
		}

		private void DrawSection(Canvas canvas, Paint paint, float startX, float endX, bool isLeftCap, bool isRightCap)
		{
			if (isLeftCap) DrawLeftCap(canvas, paint, startX, Midpoint(startX, endX));
			else DrawLeftAngle(canvas, paint, startX, Midpoint(startX, endX));

			if (isRightCap) DrawRightCap(canvas, paint, Midpoint(startX, endX), endX);
			else DrawRightAngle(canvas, paint, Midpoint(startX, endX), endX);
		}

		// draws a half circle and a rectangle
		private void DrawLeftCap(Canvas canvas, Paint paint, float left, float right)
		{
			left += capRadius; // offset

			canvas.DrawCircle(left, capRadius, capRadius, paint);

			var path = new Path();
			// prevent bleed border
			path.MoveTo(left, 0);
			path.LineTo(left, Height);
			path.LineTo(right + 1, Height);
			path.LineTo(right + 1, 0);
			path.MoveTo(left, 0);

			canvas.DrawPath(path, paint);
		}

		/// <summary>
		/// The slanted edge runs from left + slantOffset at the top to left - slantOffset at the
		/// bottom. This matches the previous section's DrawRightAngle, so the gap between them is a
		/// parallel band SlotPixelWidth wide. Extending to right + 1 overlaps the right half by one
		/// pixel.
		/// </summary>
		private void DrawLeftAngle(Canvas canvas, Paint paint, float left, float right)
		{
			var path = new Path();

			path.MoveTo(left + slantOffset, 0);
			path.LineTo(left - slantOffset, Height);
			path.LineTo(right + 1, Height);
			path.LineTo(right + 1, 0);
			path.MoveTo(left - slantOffset, 0);

			canvas.DrawPath(path, paint);
		}

		// draws a half circle and a rectangle
		private void DrawRightCap(Canvas canvas, Paint paint, float left, float right)
		{
			// The circle is centred capRadius inside endX, so its rightmost point touches endX;
			// the rectangle fills from the midpoint to that centre.
			right -= capRadius; // offset

			canvas.DrawCircle(right, capRadius, capRadius, paint);
			var path = new Path();
			path.MoveTo(left, 0);
			path.LineTo(left, Height);
			path.LineTo(right, Height);
			path.LineTo(right, 0);
			path.MoveTo(left, 0);

			canvas.DrawPath(path, paint);
		}

		private void DrawRightAngle(Canvas canvas, Paint paint, float left, float right)
		{
			var path = new Path();
			path.MoveTo(left, 0);
			path.LineTo(left, Height);
			path.LineTo(right - slantOffset, Height);
			path.LineTo(right + slantOffset, 0);
			path.MoveTo(left, 0);

			canvas.DrawPath(path, paint);
		}

		private float Midpoint(float a, float b)
		{
			return (a + b) / 2;
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			Refresh();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			// The paints are disposed on detach and rebuilt on reattach, where OnAttachedToWindow
			// calls Refresh again.
			FillPaint?.Dispose();
			EmptyPaint?.Dispose();
		}
	}
}
