/*
 * Settings row with a title and a content text, laid out by its own two-text layout and wired into
 * the shared title and content fields of BaseSettingsItem.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class SettingsSimpleTwoTextsItem : BaseSettingsItem
    {
        public SettingsSimpleTwoTextsItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SettingsSimpleTwoTextsItem(Context context) : base(context)
        {
        }

        public SettingsSimpleTwoTextsItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SettingsSimpleTwoTextsItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Inflates the row layout into this view and then looks up the two text views. The lookups
        /// must follow the inflate, or FindViewById would find nothing.
        /// </summary>
        protected override void Init(IAttributeSet attrs)
        {
            LayoutInflater
                .From(Context)
                .Inflate(Resource.Layout.setting_simple_two_texts_layout, this, true);
            title = FindViewById<FenrevioTextView>(Resource.Id.simple_settings_one_text_title);
            content = FindViewById<FenrevioTextView>(Resource.Id.setting_content_text_view);
        }
    }
}
