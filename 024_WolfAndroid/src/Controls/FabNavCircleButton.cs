/*
 * An ImageButton for floating navigation whose icon changes between a normal look and a pressed or
 * selected look. SetStateIcons builds a StateListDrawable from two tinted, equally sized
 * drawables, and SetBackground swaps the background drawable by resource id.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Wolf.Android;
using fenreVio.Extensions.Android;
using Android.Content.Res;

namespace Wolf.Android.Controls
{
	public class FabNavCircleButton : ImageButton
	{
		public FabNavCircleButton(IntPtr ptr, JniHandleOwnership transfer) :
			base(ptr, transfer)
		{
		}

		public FabNavCircleButton(Context context) : base(context) 
        {
			Init();
		}

		public FabNavCircleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
			Init();
		}

		public FabNavCircleButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) 
		{
			Init();
		}

		private void Init() 
		{
		}

        public void SetBackground(int background)
        {
            Background = Context.Resources.GetDrawable(background);
			Background.InvalidateSelf();
        }

		/// <summary>
		/// Pass -1 as selectedIcon to reuse the unselected icon, so that only the tint differs
		/// between states, for example a grey icon that turns blue when selected.
		/// </summary>
		public void SetStateIcons(int unselectedIcon, int unselectedColor, int selectedIcon, int selectedColor)
		{
			StateListDrawable stateList = new StateListDrawable();
			stateList.SetEnterFadeDuration(Context.Resources.GetInteger(Resource.Integer.enter_exit_animation_duration));
			stateList.SetExitFadeDuration(Context.Resources.GetInteger(Resource.Integer.enter_exit_animation_duration));

			// Both icons get square bounds of this diameter, converted to pixels by GetDimension,
			// so switching state does not change the icon size.
			int pixels = (int)Context.Resources.GetDimension(Resource.Dimension.navigation_fab_icon_diameter);

			selectedIcon = selectedIcon == -1 ? unselectedIcon : selectedIcon;

			Drawable selectedIconDrawed = Context.Resources.GetDrawable(selectedIcon);
			selectedIconDrawed.SetColorFilter(Context.GetColorCompat(selectedColor), global::Android.Graphics.PorterDuff.Mode.SrcIn);
			selectedIconDrawed.SetBounds(0, 0, pixels, pixels);

			Drawable unselectedIconDrawed = Context.Resources.GetDrawable(unselectedIcon);
			unselectedIconDrawed.SetColorFilter(Context.GetColorCompat(unselectedColor), global::Android.Graphics.PorterDuff.Mode.SrcIn);
			unselectedIconDrawed.SetBounds(0, 0, pixels, pixels);

			stateList.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, selectedIconDrawed);
			stateList.AddState(new[] { global::Android.Resource.Attribute.StateSelected }, selectedIconDrawed);

			// The empty state set matches any state. It is added last because a StateListDrawable
			// shows the first entry that matches.
			stateList.AddState(new int[] { }, unselectedIconDrawed);

			SetImageDrawable(stateList);
		}
	}
}
