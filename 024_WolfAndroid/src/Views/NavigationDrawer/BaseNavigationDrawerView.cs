/*
 * Shows a dialog as a side drawer pinned to the screen's start and top edges, dims the host
 * activity's content with an animated scrim, and changes system UI visibility while the drawer is
 * open. OnCreate captures the activity's content view, and OnViewCreated reads the scrim color
 * from the theme. OnResume sizes the window, fades the scrim in and hides system UI; OnPause fades
 * the scrim out and restores the content view's saved visibility. The dimDrawable field links each
 * fade-in to the following fade-out, and the fade-out's end handler removes and disposes that
 * drawable.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views.NavigationDrawer
{
	/// <summary>
	/// Subclasses size the drawer in SetLayoutDimens, which runs on each resume before the scrim is
	/// shown.
	/// </summary>
	public abstract class BaseNavigationDrawerView<T> : BaseDialogFragment<T>, IProfileToolbarDialog
		where T : BaseViewModel, IMvxViewModel
	{
		/// <summary>
		/// Applied to both the dialog's decor view and the activity's content view while the drawer
		/// is showing.
		/// </summary>
		const StatusBarVisibility HiddenSystemUiVisibility = (StatusBarVisibility) 5380;

		/// <summary>
		/// Written in HideStatusBar before root is overwritten, and read back in RestoreStatusBar.
		/// </summary>
		StatusBarVisibility previousRootVisibility;
		View root;

		ColorDrawable dimDrawable;
		Color scrimColor;
		/// <summary>
		/// In milliseconds: the fade-in waits 350 and then runs 200, while the fade-out runs 200
		/// with no delay.
		/// </summary>
		const int FadeAnimationDuration = 200;
		const int FadeInDelay = 350;

		/// <summary> The drawer's width: the nav_drawer_width dimension, in pixels. </summary>
		protected int measuredWidthPx => (int) Resources.GetDimension (Resource.Dimension.nav_drawer_width);

		/// <summary> Sizes the drawer's window when it is shown; a drawer sets its width and background here. </summary>
		protected virtual void SetLayoutDimens ()
		{
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The activity's content view, whose overlay hosts the scrim and whose visibility
			// flags are saved and restored.
			root = ((global::Android.App.Activity)Activity).Window.DecorView.FindViewById (global::Android.Resource.Id.Content);
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			// If ThemeWrapper is null, scrimColor keeps its default value.
			var a = ThemeWrapper?.ObtainStyledAttributes (Resource.Styleable.NavigationDrawerStyle);
			if (a is not null) {
				// Index 0 of NavigationDrawerStyle, falling back to white when the attribute is
				// unset; Recycle returns the TypedArray.
				scrimColor = a.GetColor (0, Color.White);
				a.Recycle ();
			}
		}

		public override void OnResume ()
		{
			base.OnResume ();
			SetLayoutDimens ();
			ShowOverlay ();
			HideStatusBar ();
		}

		public override void OnPause ()
		{
			base.OnPause ();
			HideOverlay ();
			RestoreStatusBar ();
		}

		void ShowOverlay ()
		{
			if (root is null) {
				return;
			}

			// Each resume creates a new drawable sized to root's current dimensions, starting
			// fully transparent so nothing shows during the delay.
			dimDrawable = new ColorDrawable (scrimColor);
			dimDrawable.SetBounds (0, 0, root.Width, root.Height);
			dimDrawable.Alpha = 0;
			ViewOverlay overlay = root.Overlay;
			if (overlay is null) {
				return;
			}

			// The window's own dimming is turned off so the overlay scrim is the only dimming.
			Dialog.Window.ClearFlags (WindowManagerFlags.DimBehind);

			overlay.Add (dimDrawable);
			var animation = ObjectAnimator.OfPropertyValuesHolder (dimDrawable, PropertyValuesHolder.OfInt ("alpha", 0, 255));
			animation.SetTarget (dimDrawable);
			animation.SetDuration (FadeAnimationDuration);
			animation.StartDelay = FadeInDelay;
			animation.Start ();
		}

		void HideOverlay ()
		{
			if (dimDrawable is null) {
				return;
			}

			// The fade-out always starts from 255, even if the fade-in had not finished.
			var temp = ObjectAnimator.OfPropertyValuesHolder (dimDrawable as ColorDrawable, PropertyValuesHolder.OfInt ("alpha", 255, 0));
			temp.SetTarget (dimDrawable);
			temp.SetDuration (FadeAnimationDuration);
			// Removing and disposing the drawable is left to OnAnimationEnd, so it stays visible
			// while it fades.
			temp.AnimationEnd += OnAnimationEnd;
			Log.Trace("Navigation", $"Starting HideOverlay animation in {typeof (BaseNavigationDrawerView<>)}");
			temp.Start ();
		}

		void OnAnimationEnd (object sender, EventArgs args)
		{
			// The animator's target names the drawable that faded, since dimDrawable may already
			// point to a newer one.
			var fadedDrawable = (sender as ObjectAnimator)?.Target as ColorDrawable;
			if (fadedDrawable is null) {
				Log.Trace ("Navigation", "Not disposing dimDrawable as it was already null");
				return;
			}
			Log.Trace("Navigation", $"Removing and disposing dimDrawable in {typeof (BaseNavigationDrawerView<>)}");
			// The drawable is removed from the overlay only after the fade-out ends and is then
			// disposed, clearing the field if it still refers to that drawable.
			root?.Overlay?.Remove (fadedDrawable);
			if (ReferenceEquals (fadedDrawable, dimDrawable)) {
				dimDrawable = null;
			}
			fadedDrawable.DisposeSafe();
		}

		void HideStatusBar ()
		{
			Window window = Dialog?.Window;
			if (window is null) {
				return;
			}
			window.SetGravity (GravityFlags.Start | GravityFlags.Top);

			if (window?.Attributes is not null) {
				window.Attributes.WindowAnimations = Resource.Style.SideMenu_Animation;
			}

			// Applied only on API 23 and above, matching the check in RestoreStatusBar.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.M && window?.DecorView is not null) {
				window.DecorView.SystemUiVisibility = HiddenSystemUiVisibility;
				previousRootVisibility = root.SystemUiVisibility;
				root.SystemUiVisibility = HiddenSystemUiVisibility;
			}
		}

		void RestoreStatusBar ()
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.M && root is not null) {
				root.SystemUiVisibility = previousRootVisibility;
			}
		}
	}
}
