/*
 * Toolbox on the draw-map screen that wraps a top-controls view. It passes bindings and the map on
 * to that view, along with its shown and hidden events. Its layout and its show and hide
 * animations are given as resource ids for the base class to use.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Binding.BindingContext;
using Shire.Core.Converters;
using Wolf.Android.Controls.DrawMap;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls {
	public class DrawMapToolBox : BaseDrawMapToolBox {
		#region fields
		DrawMapTopControls controls;
		#endregion

		#region properties
		protected override int LayoutId => Resource.Layout.drawmap_toolbox;
		protected override int ShowAnimationId => Resource.Animation.fadein_topdown;
		protected override int HideAnimationId => Resource.Animation.fadeout_bottomup;
		#endregion

		#region constructors
		public DrawMapToolBox (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public DrawMapToolBox (Context context) : base (context) { }

		public DrawMapToolBox (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public DrawMapToolBox (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		#endregion

		/// <summary>
		/// Only looks up the inner controls; unlike the widgets, it does not inflate a layout here.
		/// </summary>
		protected override void SetupViews () {
			controls = FindViewById<DrawMapTopControls> (Resource.Id.topControlsLayout);
		}

		protected override void AddBindings (DrawMapBindingSetWrapper bindingSet) {
			controls.AddBindings (bindingSet);
			// map is not declared in this class. The inner controls get it only after their
			// bindings are added.
			controls.SetMap (map);
		}

		public override void OnHidden () {
			base.OnHidden ();
			// The null check covers calls that arrive before SetupViews has assigned controls.
			controls?.OnHidden ();
		}

		public override void OnShown () {
			base.OnShown ();
			controls?.OnShown ();
		}
	}
}
