/*
 * Base for settings rows that show a title and a content text. It exposes them as string
 * properties and as colour properties. Subclasses create both text views in Init, which every
 * constructor except the JNI wrapper constructor calls. Dispose releases both views when disposing
 * explicitly.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using fenreVio.Extensions.Android;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public abstract class BaseSettingsItem : LinearLayout
    {
        protected FenrevioTextView title;
        protected FenrevioTextView content;

        public string Title
        {
            get { return title.Text; }
            // SetTextIfChanged is called instead of assigning Text, so repeated identical values
            // go through that helper.
            set { title.SetTextIfChanged(value); }
        }

        public string Content
        {
            get { return content.Text; }
            set { content.SetTextIfChanged(value); }
        }

        public int PrimaryColor
        {
            // Returns the colour list's default colour as an ARGB int, so any per-state colours
            // read back as the default only. The setter replaces the list with one colour for all
            // states.
            get { return title.TextColors.DefaultColor; }
            set { title.SetTextColor(new Color(value)); }
        }

        public int SecondaryColor
        {
            get { return content.TextColors.DefaultColor; }
            set { content.SetTextColor(new Color(value)); }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object. Init is not called,
        /// so the properties depend on title and content having been set some other way.
        /// </summary>
        public BaseSettingsItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BaseSettingsItem(Context context) : base(context)
        {
            // Init gets null attributes here, so subclasses must handle a missing attribute set.
            this.Init(null);
        }


        public BaseSettingsItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Init(attrs);
        }

        public BaseSettingsItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            this.Init(attrs);
        }

        /// <summary>
        /// Implementations must assign title and content, because every property dereferences them
        /// without a null check.
        /// </summary>
        protected abstract void Init(IAttributeSet attrs);

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                title?.Dispose();
                title = null;

                content?.Dispose();
                content = null;
            }
        }
    }
}
