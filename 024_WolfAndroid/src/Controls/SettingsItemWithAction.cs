/*
 * Settings row with title, content and two extra text views. Init inflates the text-action layout
 * and publishes the action text and info views as settable properties. ActionContent reads the
 * action view's text directly and writes it through SetTextIfChanged. OnActionSelected is only
 * stored.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Shire.Android.Controls;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Controls
{
    public class SettingsItemWithAction : BaseSettingsItem
    {
        public FenrevioTextView ActionItem { get; set; }

        public FenrevioTextView InfoItem { get; set; }

        public Action OnActionSelected { get; set; }


        /// <summary>
        /// This requires ActionItem to be set, normally by Init; while it is null, both get and set
        /// throw.
        /// </summary>
        public string ActionContent
        {
            get => ActionItem.Text;
            set => ActionItem.SetTextIfChanged(value);
        }

        /// <summary>
        /// The context-only constructor passes no attribute set to the base.
        /// </summary>
        public SettingsItemWithAction(Context context) : base(context)
        {
        }
        
        public SettingsItemWithAction(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SettingsItemWithAction(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SettingsItemWithAction(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }

        protected override void Init(IAttributeSet attrs)
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.widget_settings_text_action_item, this, true);

            this.title = FindViewById<FenrevioTextView>(Resource.Id.si_title);
            this.content = FindViewById<FenrevioTextView>(Resource.Id.si_content);
            this.ActionItem = FindViewById<FenrevioTextView>(Resource.Id.si_action_text);
            this.InfoItem = FindViewById<FenrevioTextView>(Resource.Id.si_action);
        }
    }
}
