/*
 * A settings row that inflates its own layout and exposes a title, a content text and an
 * MvxSpinner for choosing a value. It satisfies ISettingsPicker. Init inflates the layout into
 * this view and looks up the three children, and Dispose releases them.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// There is no constructor taking only a Context, so this view can only be created with an
    /// attribute set, as when inflated from a layout.
    /// </summary>
    public class PhoneSettingsPickerItem : RelativeLayout, ISettingsPicker
    {
        FenrevioTextView title;
        FenrevioTextView content;

        public string Title
        {
            get { return title.Text; }
            set { title.SetTextIfChanged(value); }
        }

        public string Content
        {
            get { return content.Text; }
            set { content.SetTextIfChanged(value); }
        }

        /// <summary>
        /// Assigned only in Init and cleared on dispose, so it is null before Init or after
        /// dispose.
        /// </summary>
        public MvxSpinner Spinner { get; private set; }

        /// <summary>
        /// The JNI wrapper constructor skips Init, so title, content and Spinner are not looked up
        /// on this path.
        /// </summary>
        public PhoneSettingsPickerItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public PhoneSettingsPickerItem(Context context, IAttributeSet attrs) : base(context,attrs)
        {
            Init(attrs);
        }


        public PhoneSettingsPickerItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            this.Init(attrs);
        }


        private void Init(IAttributeSet attrs)
        {
            // attachToRoot is true, so the inflated views become children of this RelativeLayout,
            // and the FindViewById calls below search them.
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.phone_settings_picker_item,this, true);
            this.title = this.FindViewById<FenrevioTextView>(Resource.Id.title);
            this.content = this.FindViewById<FenrevioTextView>(Resource.Id.content);
            this.Spinner = this.FindViewById<MvxSpinner>(Resource.Id.spinner);
        }

        protected override void Dispose(bool disposing)
        {
            // These run only when disposing is true, and before the base dispose.
            if (disposing)
            {
                title?.Dispose();
                title = null;
                content?.Dispose();
                content = null;

                Spinner?.Dispose();
                Spinner = null;
            }
            // Children are released before the base dispose runs.
            base.Dispose(disposing);
        }
    }
}
