using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Core;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Converters;
using Wolf.Core.Models;
using Wolf.Core.ViewModels.Calendar;
using Shire.Android.Controls;

namespace Wolf.Android.Views.Calendar
{
    public class CalendarSectionHeaderListItem : FrameLayout, IMvxListItem
    {
        #region Member fields

        private IMvxBindingContext _bindingContext = null;
        private FenrevioTextView header;

        #endregion
        /// <summary>
        /// This BindingContext is overridden from the standard BindingContext to keep track of the views we have locally
        /// </summary>
        public IMvxBindingContext BindingContext { get { return _bindingContext; } set { throw new NotSupportedException(); } }

        public int TemplateId { get { return Resource.Layout.calendar_header; } }

        /// <summary>
        /// Assigning the same object again does nothing, so its bindings are not rebuilt.
        /// </summary>
        public object DataContext { get { return _bindingContext.DataContext; } set { if (_bindingContext.DataContext == value) return; _bindingContext.DataContext = value; } }

        #region Ctors -- AndroidViews aren't supposed to have paramterless Ctors if we want appcompat support
        public CalendarSectionHeaderListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CalendarSectionHeaderListItem(Context context) : base(context)
        {
            Init(context);
        }

        public CalendarSectionHeaderListItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public CalendarSectionHeaderListItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }
        #endregion

        /// <summary>
        /// Shared initalization code. BindingContext needs to be specifically called here because Ctor injection happens after property initialization
        /// which would cause our initialization code to execute before the _bindingContext can be dependency injected.
        /// </summary>
        /// <param name="context"></param>
        private void Init(Context context)
        {
            var inflater = LayoutInflater.From(context);
            var view = inflater.Inflate(Resource.Layout.calendar_header, this, true);

            header = FindViewById<FenrevioTextView>(Resource.Id.header);

            // The context must implement IMvxLayoutInflaterHolder, or this cast throws while the
            // view is being constructed.
            _bindingContext = new MvxAndroidBindingContext(this.Context, (IMvxLayoutInflaterHolder)this.Context, null);
            // The bindings are applied only once a DataContext is set, so the header text stays
            // empty until then.
            _bindingContext.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<CalendarSectionHeaderListItem, CalendarDayModel>();
                bindingSet.Bind(header).For(x => x.Text).To(vm => vm.Date).WithConversion(new CalendarHeaderDateConverter());

                bindingSet.Apply();
            });
        }


        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            // Only the bindings are cleared; the binding context itself is created and kept by
            // this view.
            base.Dispose(disposing);

            // Clear any bindings that we have put on the BindingContext ( not the actual owned BindingContext )
            _bindingContext?.ClearAllBindings();
        }
        #endregion
    }
}
