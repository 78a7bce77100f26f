/*
 * Base view for one flipper slot. It inflates a layout supplied by a subclass, finds the value,
 * target and label text views, and exposes Metric as the data context of an MvvmCross binding
 * context. Bindings from CreateBindings exist only while the view is attached to a window: they
 * are rebuilt on attach and cleared on detach and on dispose.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using System;
using Android.Views;
using Wolf.Core.Services.WorkoutContainer.Metrics;

namespace Wolf.Android.Controls
{
	public abstract class BaseFlipperItem : ConstraintLayout, IMvxBindingContextOwner
	{
		protected abstract int LayoutResId { get; }

		public TextView Value { get; private set; }

		public TextView Target { get; private set; }

		public TextView Label { get; private set; }

		private IMvxBindingContext _bc;

		public MetricBase Metric
		{
			get => ((IMvxDataConsumer) _bc).DataContext as MetricBase;
			set
			{
				// Assigning the object that is already set returns early, so the data context is
				// not reset.
				if (((IMvxDataConsumer) _bc).DataContext == (object) value)
				{
					return;
				}

				((IMvxDataConsumer) _bc).DataContext = value;
			}
		}

		public IMvxBindingContext BindingContext
		{
			get { return _bc; }
			// Assignments are ignored; the binding context is created only in Init.
			set { }
		}
		
		public BaseFlipperItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected BaseFlipperItem(Context context) : base(context)
		{
			Init(context);
		}

		protected BaseFlipperItem(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init(context, attrs);
		}

		protected BaseFlipperItem(Context context, IAttributeSet attrs, int styleRes) : base(context, attrs, styleRes)
		{
			Init(context, attrs);
		}

		void Init(Context context, IAttributeSet attrs = null)
		{
			// Inflation needs a context that holds an MvvmCross layout inflater. A theme wrapper
			// is unwrapped to its base context and tried again; otherwise nothing is inflated and
			// no binding context is made.
			if (!(context is IMvxLayoutInflaterHolder))
			{
				var themedContext = context as ContextThemeWrapper;
				if (themedContext != null && themedContext.BaseContext != null)
				{
					Init(themedContext.BaseContext, attrs);
				}

				return;
			}

			var layoutInflater = LayoutInflater.From(context);
			layoutInflater.Inflate(LayoutResId, this, true);

			Value = FindViewById<TextView>(Resource.Id.flipperTextViewValue);
			Target = FindViewById<TextView>(Resource.Id.flipperTextViewTarget);
			Label = FindViewById<TextView>(Resource.Id.flipperTextViewLabel);
			AdditionalInit(context, attrs);

			_bc = new MvxAndroidBindingContext(context, (IMvxLayoutInflaterHolder) context, null);
			// The delayed bind also goes through PrepareBindings, which does nothing until the
			// view is attached.
			_bc.DelayBind(PrepareBindings);
		}
		
		public override bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}
		
		protected abstract void CreateBindings();

		protected abstract void AdditionalInit(Context context, IAttributeSet attrs);

		public abstract void StartMarquee();

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			PrepareBindings();
		}

		protected override void OnDetachedFromWindow()
		{
			ClearBindings();
			base.OnDetachedFromWindow();
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			ClearBindings();

			Value?.Dispose();
			Value = null;

			Target?.Dispose();
			Target = null;

			Label?.Dispose();
			Label = null;
		}

		protected void PrepareBindings()
		{
			if (!this.IsAttachedToWindow)
				return;

			// Clearing first keeps repeated calls from stacking duplicate bindings.
			ClearBindings();
			CreateBindings();
		}

		void ClearBindings()
		{
			_bc?.ClearAllBindings();
		}
	}
}
