/*
 * Shows a wifi icon whose image depends on a custom drawable state. Setting WifiIconState stores
 * the value and calls RefreshDrawableState, which makes Android call OnCreateDrawableState again.
 * That method appends one state attribute, picked from wifiStateAttribute, so the selector
 * drawable set in Init can choose the matching image.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Core.Wifi;

namespace Shire.Android.Controls.Toolbar
{
    public class WifiButton : ImageButton
    {
        /// <summary>
        /// This is indexed by the integer value of WifiIconState. The order must therefore follow
        /// the enum's underlying values; for example, value 3 selects ConnectedStrong.
        /// </summary>
        private static readonly int[] wifiStateAttribute = new[] {
			Resource.Attribute.ConnectedWeakest, Resource.Attribute.ConnectedWeak, Resource.Attribute.ConnectedWeakLocked, 
			Resource.Attribute.ConnectedStrong, Resource.Attribute.ConnectedStrongLocked, Resource.Attribute.ConnectedStrongest, 
			Resource.Attribute.ConnectedStrongestLocked, Resource.Attribute.ConnectedNoInternet, Resource.Attribute.EnabledNotConnected, 
			Resource.Attribute.Disabled, Resource.Attribute.Unknown };

        private WifiIconState _wifiState;
        public WifiIconState WifiIconState
        {
            get { return _wifiState; }
            set
            {
                _wifiState = value;
                RefreshDrawableState();
            }
        }

        /// <summary>
        /// This constructor is used when wrapping an existing Java object, so Init is skipped and
        /// no image resource is set here.
        /// </summary>
        public WifiButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WifiButton(Context context) : base(context)
        {
            Init();
        }

        public WifiButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public WifiButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        private void Init()
        {
            SetImageResource(Resource.Drawable.WifiImageButtonSelector);
        }

        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // The extra slot is reserved so that MergeDrawableStates has room to append the wifi
            // attribute after the base states.
            var drawableState = base.OnCreateDrawableState(extraSpace + 1);
            View.MergeDrawableStates(drawableState, new[] { wifiStateAttribute[(int)WifiIconState] });
            return drawableState;
        }
    }
}
