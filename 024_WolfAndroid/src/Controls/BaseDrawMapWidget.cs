using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Wolf.Android.Controls.DrawMap;

namespace Wolf.Android.Controls
{
	/// <summary>
	/// A panel of the route-drawing screen (stats, speed, incline chart, street view). It builds its views when it
	/// is made (SetupViews inflates LayoutId into it), and the toolbox holding it adds its bindings to the screen's
	/// one binding set.
	/// </summary>
	public abstract class BaseDrawMapWidget : FrameLayout
	{
		protected BaseDrawMapWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		protected BaseDrawMapWidget(Context context) : base(context) { SetupViews(); }

		protected BaseDrawMapWidget(Context context, IAttributeSet attrs) : base(context, attrs) { SetupViews(); }

		protected BaseDrawMapWidget(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { SetupViews(); }

		protected BaseDrawMapWidget(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { SetupViews(); }

		protected abstract int LayoutId { get; }

		protected abstract void SetupViews();

		public abstract void AddBindings(DrawMapBindingSetWrapper bindingSet);
	}
}
