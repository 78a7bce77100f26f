/*
 * A settings row that inflates a layout holding a title, an optional content line and a switch,
 * then exposes their text and checked state as properties. Construction from XML runs Init, which
 * finds the child views and applies the styled attributes; every property relies on Init having
 * run, since the child fields are only assigned there. Dispose releases the child view wrappers.
 */
#region

using System;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using fenreVio.Extensions.Android;
using Shire.Android.Controls;

#endregion

namespace Wolf.Android.Controls
{
    public class SettingsSwitchItem : ConstraintLayout
    {
        private FenrevioTextView title;
        private FenrevioTextView content;
        protected SwitchCompat switchCompat;

        public string Title
        {
            get => title.Text;
            set => title.SetTextIfChanged(value);
        }

        public string Content
        {
            get => MvxBindingHelpers.Text(content);
            set => content.SetTextIfChanged(value);
        }

        public bool IsChecked
        {
            get => switchCompat.Checked;
            set
            {
                switchCompat.Checked = value;
                // The accessibility description follows the state as the text "True" or "False";
                // setting Checked directly, as Init does, leaves it unchanged.
                ContentDescription = value.ToString();
            }
        }

        public bool SwitchIsClickable
        {
            get => switchCompat.Clickable;
            set => switchCompat.Clickable = value;
        }

        /// <summary>
        /// Wraps an existing Java object; Init is not called, so title, content and switchCompat
        /// stay null on this path.
        /// </summary>
        public SettingsSwitchItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public SettingsSwitchItem(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }

        public SettingsSwitchItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(attrs); }

        /// <summary>
        /// Virtual and called from the base-chained constructors, so an override runs before any
        /// derived constructor body. Attaching the inflated layout to this view is what lets
        /// FindViewById locate the three children.
        /// </summary>
        protected virtual void Init(IAttributeSet attrs)
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.view_settings_switch_item, this, true);

            title = FindViewById<FenrevioTextView>(Resource.Id.Title);
            content = FindViewById<FenrevioTextView>(Resource.Id.Content);
            switchCompat = FindViewById<SwitchCompat>(Resource.Id.switchCompat);

            // Load any custom attributes
            var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SettingsSwitchItem);

            try
            {
                var titleColor = a.GetColor(Resource.Styleable.SettingsSwitchItem_titleColor, Context.GetColorCompat(Resource.Color.comet));
                title.SetTextColor(titleColor);

                var contentColor = a.GetColor(Resource.Styleable.SettingsSwitchItem_contentColor, Context.GetColorCompat(Resource.Color.comet));
                content.SetTextColor(contentColor);

                var showContent = a.GetBoolean(Resource.Styleable.SettingsSwitchItem_showContent, false);

                // With showContent false the visibility is left as the layout defines it, not
                // forced to Gone.
                if (showContent) content.Visibility = ViewStates.Visible;

                var initialSwitchOpen = a.GetBoolean(Resource.Styleable.SettingsSwitchItem_switchChecked, false);

                switchCompat.Checked = initialSwitchOpen;

                // After init the switch ignores taps; its state changes only through IsChecked,
                // unless SwitchIsClickable is set back to true.
                SwitchIsClickable = false;
            }
            finally
            {
                // Recycling in finally returns the TypedArray even when a lookup throws.
                a?.Recycle();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Child wrappers are released only on explicit disposal, and the fields are cleared so
            // the disposed wrappers are not used again.
            if (disposing)
            {
                title?.Dispose();
                title = null;
                content?.Dispose();
                content = null;
                switchCompat?.Dispose();
                switchCompat = null;
            }
        }
    }
}
