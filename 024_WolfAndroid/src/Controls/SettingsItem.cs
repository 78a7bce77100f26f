/*
 * Builds a settings row with an icon from XML attributes. Init inflates a tablet or phone layout,
 * depending on the resolved device information, and finds the title, content and icon views. It
 * then applies the styled attributes: icon image, a left title drawable with padding, text
 * colours, password masking and which parts are shown. ResourceId forwards to the icon view, and
 * Dispose releases the three child views after the base disposal.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;

namespace Wolf.Android.Controls
{
    public class SettingsItem : BaseSettingsItem
    {
        private BasicImageView icon;

        /// <summary>
        /// Reads and writes go through the icon field, so this only works after Init has found the
        /// icon; if Init returned early because attrs was null, icon is null and any access throws.
        /// </summary>
        public int ResourceId
        {
            get => this.@icon.ResourceId;
            set => this.@icon.ResourceId = value;
        }

        public SettingsItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SettingsItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SettingsItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override void Init(IAttributeSet attrs)
        {
            // With no attributes this control inflates no layout, so icon stays null.
            if (attrs == null)
            {
                return;
            }

            // TryResolve leaves deviceInformation null when no IDeviceInformation is registered,
            // and that case falls back to the phone layout.
            Mvx.TryResolve(out IDeviceInformation deviceInformation);
            var layout = deviceInformation != null && deviceInformation.IsTablet
                ? Resource.Layout.widget_settings_icon_item_tablet
                : Resource.Layout.widget_settings_icon_item;

            // Attaching to this view makes the inflated children descendants, which lets the
            // FindViewById calls below find them.
            LayoutInflater.From(Context).Inflate(layout, this, true);

            this.title = FindViewById<FenrevioTextView>(Resource.Id.si_title);
            this.content = FindViewById<FenrevioTextView>(Resource.Id.si_content);
            this.icon = FindViewById<BasicImageView>(Resource.Id.si_icon);
            
            // The finally block recycles the TypedArray even if reading an attribute throws.
            TypedArray styles = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SettingsItem);
            try
            {
                // -1 marks an absent attribute, so the layout's own icon is kept.
                int imageResourceId = styles.GetResourceId(Resource.Styleable.SettingsItem_siIconDrawable, -1);
                if (imageResourceId != -1)
                {
                    this.icon.SetImageResource(imageResourceId);
                }

                int titleDrawableResourceId = styles.GetResourceId(Resource.Styleable.SettingsItem_siTitleImgLeft, -1);
                if (titleDrawableResourceId != -1)
                {
                    var drawable = ContextCompat.GetDrawable(Context, titleDrawableResourceId);
                    this.title.SetCompoundDrawablesWithIntrinsicBounds(drawable, null,null, null);
                    // GetDimension yields pixels as a float, which is rounded to the nearest int,
                    // e.g. 7.6 becomes 8; with no padding attribute the padding is 0.
                    this.title.CompoundDrawablePadding =
                        (int) Math.Round(styles.GetDimension(Resource.Styleable.SettingsItem_siTitleImgLeftPadding, 0));
                }

                // When an attribute is not set, the colours fall back to bluish_grey for the title
                // and dark_grey for the content.
                Color titleTextColorRes =
                    styles.GetColor(Resource.Styleable.SettingsItem_siAttTitleColor,
                        this.Context.GetColorCompat(Resource.Color.bluish_grey));
                this.title.SetTextColor(titleTextColorRes);

                Color contentTextColorRes =
                    styles.GetColor(Resource.Styleable.SettingsItem_siAttContentColor,
                        this
                            .Context.GetColorCompat(Resource.Color
                                .dark_grey));
                this.content.SetTextColor(contentTextColorRes);

                bool isPassword = styles.GetBoolean(Resource.Styleable.SettingsItem_siIsPassword, false);
                if (isPassword)
                {
                    // Only the display is masked; the content's Text itself is unchanged.
                    this.content.TransformationMethod = PasswordTransformationMethod.Instance;
                }

                // The values are 1 for content, 2 for icon and 3 for both. Any other value leaves
                // visibility as the layout defines it, and no case ever hides a view.
                int statusVisibility = styles.GetInt(Resource.Styleable.SettingsItem_siItemStatus, 0);// Default to 0
                switch (statusVisibility)
                {
                    case 1:
                        this.content.Visibility = ViewStates.Visible;
                        break;
                    case 2:
                        this.icon.Visibility = ViewStates.Visible;
                        break;
                    case 3:
                        this.content.Visibility = ViewStates.Visible;
                        this.icon.Visibility = ViewStates.Visible;
                        break;
                }
            }
            finally
            {
                styles?.Recycle();
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The child fields are only cleared on explicit disposal, not when called from a
            // finalizer.
            if (disposing)
            {
                this.icon = this.icon.DisposeSafe();
                this.title = this.title.DisposeSafe();
                this.content = this.content.DisposeSafe();
            }
        }
    }
}
