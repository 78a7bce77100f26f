/*
 * Settings row with just a title and content, whose Init inflates the title-item layout into
 * itself and binds the inherited title and content fields.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class SettingsItemTitle : BaseSettingsItem
    {        
        public SettingsItemTitle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SettingsItemTitle(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SettingsItemTitle(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }

        protected override void Init(IAttributeSet attrs)
        {
            // This inflates whether or not attrs is null, since no attributes are read here.
            LayoutInflater.From(Context).Inflate(Resource.Layout.widget_settings_title_item, this, true);

            this.title = FindViewById<FenrevioTextView>(Resource.Id.si_title);
            this.content = FindViewById<FenrevioTextView>(Resource.Id.si_content);
        }
    }
}
