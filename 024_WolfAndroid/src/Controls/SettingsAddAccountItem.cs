/*
 * A settings row for adding an account. It inflates its own layout and exposes a left image plus
 * title and description text. Every constructor except the JNI wrapper runs Init, which looks up
 * the three child views that the properties use.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class SettingsAddAccountItem : RelativeLayout
    {
        FenrevioTextView title;
        FenrevioTextView description;

        /// <summary>
        /// Public getter with private setter, assigned once in Init.
        /// </summary>
        public BasicImageView LeftImageView { get; private set; }

        /// <summary>
        /// Write-only. It takes a drawable resource id and throws if LeftImageView was never found,
        /// for example after the JNI wrapper constructor.
        /// </summary>
        public int LeftImageSource { set { LeftImageView.SetImageResource(value); } }

        public string Title
        {
            get { return title.Text; }
            set { title.SetTextIfChanged(value); }
        }

        public string Description
        {
            get { return description.Text; }
            set { description.SetTextIfChanged(value); }
        }

        /// <summary>
        /// Init is not called here, so the properties have no child views to work on.
        /// </summary>
        public SettingsAddAccountItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public SettingsAddAccountItem(Context context) : base(context)
        {
            this.Init(context);
        }


        public SettingsAddAccountItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Init(context);
        }

        public SettingsAddAccountItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            this.Init(context);
        }

        private void Init(Context context)
        {
            // attachToRoot is true, so the layout's views are added directly under this
            // RelativeLayout before the lookups below.
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.settings_add_account_item_layout, this, true);
            this.title = this.FindViewById<FenrevioTextView>(Resource.Id.title);
            this.description = this.FindViewById<FenrevioTextView>(Resource.Id.description);
            // The image is found by its own specific id, unlike the generic title and description
            // ids.
            this.LeftImageView = this.FindViewById<BasicImageView>(Resource.Id.settings_add_users_item_left_image_view);
        }
    }
}
