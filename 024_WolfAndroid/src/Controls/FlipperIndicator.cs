/*
 * Draws a row of position markers, one per item, as circles or as slanted four-sided shapes. The
 * selected marker uses the active color and the rest use the inactive one. Colors, sizes and shape
 * come from layout attributes or, when there are none, from resource defaults. The measured width
 * fits the markers and gaps exactly; each property setter redraws, and ItemCount also requests a
 * new layout.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

using fenreVio.Extensions.Android;

namespace Wolf.Android.Controls
{
	public class FlipperIndicator : View
	{
		Color _activeColor; 
		Color _inactiveColor;
		
		int _itemCount;
		bool _showSingleItem;
		int _selectedItem;
		
		int _singleWidth;
		int _spaceWidth;
		int _minWidth;
		
		bool _isTrapezoid;
		bool _scaleSelected;

		bool defaultIsTrapezoid => false;
		bool defaultScaleSelected => false;
		bool defaultShowSingleItem => false;

		/// <summary>
		/// These defaults are read from color and dimension resources each time they are used.
		/// </summary>
		Color defaultActiveColor => Context.GetColorCompat(Resource.Color.flipperIndicatorActiveColor);
		Color defaultInactiveColor => Context.GetColorCompat(Resource.Color.flipperIndicatorInactiveColor);

		int defaultSingleWidth => Resources.GetDimensionPixelSize(Resource.Dimension.workoutFlipperIndicatorWidthSingle);
		int defaultSpaceWidth => Resources.GetDimensionPixelSize(Resource.Dimension.workoutFlipperIndicatorWidthSpace);

		public Color ActiveColor
		{
			private get => _activeColor;
			set
			{
				_activeColor = value;
				Invalidate();
			}
		}

		public Color InactiveColor
		{
			private get => _inactiveColor;
			set
			{
				_inactiveColor = value;
				Invalidate();
			}
		}

		public int ItemCount
		{
			get => _itemCount;
			set
			{
				_itemCount = value;
				RequestLayout();
				Invalidate();
			}
		}

		bool ShowSingleItem
		{
			get => _showSingleItem;
			set
			{
				_showSingleItem = value;
				Invalidate();
			}
		}

		public int SelectedItem
		{
			get => _selectedItem;
			set
			{
				_selectedItem = value;
				Invalidate();
			}
		}

		int SingleWidth
		{
			get => _singleWidth;
			set
			{
				_singleWidth = value;
				Invalidate();
			}
		}

		int SpaceWidth
		{
			get => _spaceWidth;
			set
			{
				_spaceWidth = value;
				Invalidate();
			}
		}

		public int MinWidth
		{
			get => _minWidth;
			set
			{
				_minWidth = value;
				Invalidate();
			}
		}

		bool IsTrapezoid
		{
			get => _isTrapezoid;
			set
			{
				_isTrapezoid = value;
				Invalidate();
			}
		}

		bool ScaleSelected
		{
			get => _scaleSelected;
			set
			{
				_scaleSelected = value;
				Invalidate();
			}
		}

		readonly Paint fillPaint = new Paint(PaintFlags.AntiAlias);

		public FlipperIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FlipperIndicator(Context context) : base(context)
		{
			Init(context, null);
		}

		public FlipperIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init(context, attrs);
		}

		public FlipperIndicator(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Init(context, attrs);
		}

		public FlipperIndicator(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Init(context, attrs);
		}

		void Init(Context context, IAttributeSet attrs)
		{
			// Without attributes, defaults are applied through the property setters;
			// ShowSingleItem and MinWidth keep their field defaults of false and 0.
			if (attrs == null)
			{
				ConfigureDefaultValues();
				return;
			}

			var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.FlipperIndicator);

			_activeColor = typedArray.GetColor(Resource.Styleable.FlipperIndicator_android_color, (int) defaultActiveColor);
			_inactiveColor = typedArray.GetColor(1, (int) defaultInactiveColor);
			_singleWidth = typedArray.GetDimensionPixelSize(Resource.Styleable.FlipperIndicator_widthEach, defaultSingleWidth);
			_spaceWidth = typedArray.GetDimensionPixelSize(Resource.Styleable.FlipperIndicator_widthSpace, defaultSpaceWidth);
			_isTrapezoid = typedArray.GetBoolean(Resource.Styleable.FlipperIndicator_isTrapezoid, defaultIsTrapezoid);
			_scaleSelected = typedArray.GetBoolean(Resource.Styleable.FlipperIndicator_scaleSelected, defaultScaleSelected);
			_showSingleItem = typedArray.GetBoolean(4, defaultShowSingleItem);

			typedArray?.Recycle();

			Invalidate();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// With no items, the base measurement is used.
			if (_itemCount == 0)
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
				return;
			}

			// Width is the markers plus the gaps between them: 3 items of 10 px with 4 px gaps
			// give 3*10 + 2*4 = 38 px.
			var width = _itemCount * SingleWidth + ((_itemCount - 1) * SpaceWidth);
			SetMeasuredDimension(width, heightMeasureSpec);
		}

		protected override void OnDraw(Canvas canvas)
		{
			// Nothing is drawn in the layout designer preview.
			if (IsInEditMode)
			{
				return;
			}

			if (ItemCount <= 0)
			{
				return;
			}

			// A single item is hidden unless ShowSingleItem is set, so by default one metric shows
			// no indicator.
			if (ItemCount == 1)
			{
				if (!ShowSingleItem)
				{
					return; 
				}
			}

			for (var i = 0; i < ItemCount; i++)
			{
				fillPaint.Color = i == SelectedItem ? ActiveColor : InactiveColor;
				fillPaint.AntiAlias = true;
				fillPaint.SetStyle(Paint.Style.Fill);

				if (IsTrapezoid)
				{
					var xPos = CalculateTrapezoidXPos(i);
					DrawTrapezoid(canvas, xPos, fillPaint);
				}
				else
				{
					var xPos = CalculateCircleXPos(i);
					var isSelected = i == SelectedItem;
					DrawCircle(canvas, xPos, fillPaint, CalculateScaleFactor(ScaleSelected, isSelected));
				}
			}
		}

		void DrawTrapezoid(Canvas canvas, int xPos, Paint paint)
		{
			var path = new Path();
			path.Reset();

			// For xPos 0 and a 10 px width, the bottom edge runs from 0 to 8 and the top edge from
			// 2 to 10. Each edge is 2 px shorter than the width, and the top is shifted 2 px to
			// the right.
			path.MoveTo(xPos, Height);
			path.LineTo(xPos + _singleWidth - 2, Height);
			path.LineTo(xPos + _singleWidth, 0);
			path.LineTo(xPos + 2, 0);
			path.Close();

			canvas.DrawPath(path, paint);
		}

		void DrawCircle(Canvas canvas, int xPos, Paint paint, float scaleFactor)
		{
			// The center sits one radius below the top, so full-size circles touch the top edge;
			// the view height does not affect the circle.
			var radius = (float) _singleWidth / 2;
			canvas.DrawCircle(xPos, radius, scaleFactor * radius, paint);
		}

		int CalculateTrapezoidXPos(int index)
		{
			// Left edge of each shape: index 2 with a 10 px width and 4 px gap starts at 2 * 14 =
			// 28.
			return index * (_singleWidth + _spaceWidth);
		}

		int CalculateCircleXPos(int index)
		{
			var spaceXPos = index * _spaceWidth;
			var itemXPos = index * _singleWidth;

			// Circle center: index 2 with a 10 px width and 4 px gap gives 8 + 20 + 5 = 33.
			return spaceXPos + itemXPos + (_singleWidth / 2);
		}

		/// <summary>
		/// Unselected circles shrink to 0.8 only when ScaleSelected is on, so a 5 px radius becomes
		/// 4; otherwise each circle uses a factor of 1.
		/// </summary>
		float CalculateScaleFactor(bool shouldScale, bool isSelected)
		{
			if (shouldScale == false)
			{
				return 1;
			}

			if (isSelected == false)
			{
				return (float) 0.8;
			}
			return 1;
		}

		void ConfigureDefaultValues()
		{
			ActiveColor = defaultActiveColor;
			InactiveColor = defaultInactiveColor;
			SingleWidth = defaultSingleWidth;
			SpaceWidth = defaultSpaceWidth;
			IsTrapezoid = defaultIsTrapezoid;
			ScaleSelected = defaultScaleSelected;
		}
	}
}
