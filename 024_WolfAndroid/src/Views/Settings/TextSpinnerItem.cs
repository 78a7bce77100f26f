/*
 * A LinearLayout spinner item that shows one string. The constructor that takes a template id
 * inflates that layout into the item, then creates an MvvmCross binding context. That context's
 * delayed binding copies the item's data context, read as a string, into the inner text view.
 * TemplateId picks a phone or tablet layout, and Dispose clears the bindings.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Core;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using AndroidX.RecyclerView.Widget;
using static MvvmCross.Binding.BindingContext.MvxBindingContextOwnerExtensions;
using MvvmCross.Binding.Droid.Views;
using Wolf.Android.Controls.MvxBindings;
using Android;
using Wolf.Android.Controls;

namespace Wolf.Android.Views.Settings
{
    public class TextSpinnerItem : LinearLayout, IMvxListItem
    {
        private IMvxBindingContext _bindingContext;

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext;
            set => _bindingContext = value;
        }

        public int TemplateId
        {
            get
            {
                // If no IDeviceInformation is registered, deviceInformation stays null and the `!=
                // true` test falls back to the phone layout.
                Mvx.TryResolve<IDeviceInformation>(out IDeviceInformation deviceInformation);
                return deviceInformation?.IsTablet != true
                    ? Resource.Layout.dashboard_spinner_text_layout
                    : Resource.Layout.dashboard_spinner_text_tablet_layout;
            }
        }

        public object DataContext
        {
            // Requires _bindingContext, which only Init creates and Dispose sets back to null.
            get => _bindingContext.DataContext;
            set
            {
                // Both operands are object, so this is a reference comparison; the same instance
                // is not reassigned.
                if (_bindingContext.DataContext == value)
                    return;

                _bindingContext.DataContext = value;
            }
        }

        public TextSpinnerItem(Context context, IAttributeSet attrs)
            : base(context, attrs) { }

        public TextSpinnerItem(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public TextSpinnerItem(Context context, int templateId)
            : base(context)
        {
            Init(context, templateId);
        }

        private void Init(Context context, int templateId)
        {
            LayoutInflater.From(context)
                .Inflate(templateId, this, true);

            var spinnerText = FindViewById<FenrevioTextView>(Resource.Id.spinner_text);

            // The cast requires the Context to implement IMvxLayoutInflaterHolder.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            // The binding setup is deferred until a data context is assigned.
            _bindingContext.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TextSpinnerItem, string>();

                set.Bind(spinnerText)
                    .For(x => x.Text)
                    .To(x => x);


                set.Apply();
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The null-conditional covers items built through the other two constructors, which
            // never create a binding context.
            _bindingContext?.ClearAllBindings();
            _bindingContext = null;
        }
    }

}
