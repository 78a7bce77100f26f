/*
 * A time zone list row that inflates its layout into itself, owns its binding context and binds an
 * icon and a title to one AvailableTimeZone. The bindings are deferred until a data context
 * arrives, DataContext writes go to that context, and disposing the row clears its bindings.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Android.Controls.MvxBindings;

namespace Wolf.Android.Views.Onboarding.TimeZone
{
    public class TimeZoneListItem : LinearLayout, IMvxListItem
    {
        /// <summary>
        /// This is only assigned in Init, and only the Context constructor calls Init.
        /// </summary>
        IMvxBindingContext _bindingContext;

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext;
            // The context is fixed for the row's lifetime, so any attempt to replace it throws.
            set => throw new NotSupportedException();
        }

        public int TemplateId => Resource.Layout.timezone_item;

        public object DataContext
        {
            get => BindingContext.DataContext;
            set
            {
                // Reference equality on object: setting the same item again returns early and
                // leaves the existing bindings untouched.
                if (BindingContext.DataContext == value)
                {
                    return;
                }

                BindingContext.DataContext = value;
            }
        }

        /// <summary>
        /// The JNI constructor skips Init, so a row built this way has no layout, no bindings and a
        /// null binding context.
        /// </summary>
        public TimeZoneListItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TimeZoneListItem(Context context) : base(context)
        {
            Init(context);
        }

        void Init(Context context)
        {
            // With attachToRoot set to true, the inflated views become children of this
            // LinearLayout, which lets the FindViewById calls below find them.
            LayoutInflater.From(context).Inflate(TemplateId, this, true);
            var img = FindViewById<BasicImageView>(Resource.Id.timezone_img);
            var timezoneTitle = FindViewById<TextView>(Resource.Id.timezone_title);

            // The hosting Context must implement IMvxLayoutInflaterHolder, otherwise this cast
            // throws InvalidCastException.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);
            // The bindings are built only once a data context is first set, for example by the
            // adapter's object initializer.
            _bindingContext.DelayBind(() =>
            {
                using (var set = this.CreateBindingSet<TimeZoneListItem, Core.ViewModels.Onboarding.TimeZone.AvailableTimeZone>())
                {
                    // Selected true shows the active icon and false shows the new icon, through
                    // the nested converter.
                    set.Bind(img).For(x => x.ResourceId).To(x => x.Selected).WithConversion(new TimeZoneIconConverter(), null);
                    set.Bind(timezoneTitle).For(x => x.Text).To(x => x.Text);
                    set.Apply();
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The null-conditional covers rows built with the JNI constructor, where the binding
            // context was never created.
            _bindingContext?.ClearAllBindings();
        }

        class TimeZoneIconConverter : MvxValueConverter<bool, int>
        {
            protected override int Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value ? Resource.Drawable.nav_icon_tab_settings_active : Resource.Drawable.nav_icon_tab_settings_new;
            }
        }
    }
}
