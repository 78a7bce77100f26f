/*
 * Chooses a tablet or phone toolbar layout from the registered platform information. It lets a
 * back_button_icon attribute in layout XML replace the back button image. Init runs the base setup
 * first and then applies the icon to BackButtonView.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Android;

namespace Wolf.Android.Controls
{
	public class SettingsToolbar : FenrevioToolbar
	{

		#region Constructors
		public SettingsToolbar(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public SettingsToolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public SettingsToolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public SettingsToolbar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

		#endregion

		#region FenrevioToolbar implementation

		protected override int LayoutResId
		{
			get
			{
				// TryResolve leaves platformInformation null when no IPlatformInformation is
				// registered, and that case falls back to the phone layout.
				IPlatformInformation platformInformation;
				Mvx.TryResolve(out platformInformation);

				if (platformInformation != null && platformInformation.IsTablet)
				{
					return Resource.Layout.settings_toolbar_tablet;
				}
				else
				{
					return Resource.Layout.settings_toolbar;
				}
			}
		}
		#endregion

        protected override void Init(Context context, IAttributeSet attrs)
        {
            base.Init(context, attrs);

            // The typed array must be recycled after use, and the finally block does this even if
            // reading the drawable throws.
            var style = context.ObtainStyledAttributes(attrs, Resource.Styleable.SettingsToolbar);

            try
            {
                var backButtonIcon = style.GetDrawable(Resource.Styleable.SettingsToolbar_back_button_icon);

                // Without the attribute there is no drawable, and the back button keeps the image
                // it already has.
                if (backButtonIcon != null)
                    BackButtonView.SetImageDrawable(backButtonIcon);
            }
            finally
            {
                if(style != null)
                    style.Recycle();
            }
        }
	}
}
