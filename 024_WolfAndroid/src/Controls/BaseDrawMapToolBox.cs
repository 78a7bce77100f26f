using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Shire.Core.Maps;
using Wolf.Android.Controls.DrawMap;
using Wolf.Android.Views.DrawMap;

namespace Wolf.Android.Controls
{
	/// <summary>
	/// A toolbox of the route-drawing screen (search bar, top controls, side menu). Setup inflates LayoutId into it,
	/// finds its views (SetupViews) and adds its bindings to the screen's one binding set; showing and hiding it
	/// plays its show and hide animations. The screen calls OnShown/OnHidden as it resumes and pauses.
	/// </summary>
	public abstract class BaseDrawMapToolBox : FrameLayout
	{
		protected DrawMapView view;
		protected IMap map;

		protected BaseDrawMapToolBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		protected BaseDrawMapToolBox(Context context) : base(context) { }

		protected BaseDrawMapToolBox(Context context, IAttributeSet attrs) : base(context, attrs) { }

		protected BaseDrawMapToolBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		protected abstract int LayoutId { get; }
		protected abstract int ShowAnimationId { get; }
		protected abstract int HideAnimationId { get; }

		protected abstract void SetupViews();

		protected abstract void AddBindings(DrawMapBindingSetWrapper bindingSet);

		public void Setup(DrawMapView view, DrawMapBindingSetWrapper bindingSet, IMap map)
		{
			this.view = view;
			this.map = map;
			LayoutInflater.From(Context).Inflate(LayoutId, this, true);
			SetupViews();
			AddBindings(bindingSet);
		}

		public override ViewStates Visibility
		{
			get => base.Visibility;
			set
			{
				if (value == base.Visibility)
					return;
				var animationId = value == ViewStates.Visible ? ShowAnimationId : HideAnimationId;
				base.Visibility = value;
				StartAnimation(AnimationUtils.LoadAnimation(Context, animationId));
			}
		}

		public virtual void OnShown()
		{
		}

		public virtual void OnHidden()
		{
		}
	}
}
