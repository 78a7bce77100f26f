/*
 * Provides a list row view that inflates the search result item layout into itself and binds its
 * text to Results.Description of a LocationResultsJavaObj data context. Every constructor calls
 * Init, which sets up the child text view and creates its own MvvmCross binding context. The
 * binding set is deferred with DelayBind until a data context is supplied. Dispose clears all
 * bindings after the base view is disposed.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Android.Controls.MvxBindings;

namespace Wolf.Android.Controls
{
    public class DrawMapSearchResultsItem : LinearLayout, IMvxListItem
    {
        public int TemplateId => Resource.Layout.drawmapsearchbar_item;
        
        private FenrevioTextView locationText;
        private IMvxBindingContext _bindingContext;

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext;
            set => _bindingContext = value;
        }

        public object DataContext
        {
            get { return _bindingContext.DataContext; }
            set
            {
                // Skips the assignment when the same object is set again, so existing bindings are
                // not refreshed for no change.
                if (_bindingContext.DataContext == value)
                {
                    return;
                }

                _bindingContext.DataContext = value;
            }
        }

        public DrawMapSearchResultsItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public DrawMapSearchResultsItem(Context context) : base(context)
        {
            Init();
        }
        
        public DrawMapSearchResultsItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public DrawMapSearchResultsItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public DrawMapSearchResultsItem(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        private void Init()
        {
            var inflater = LayoutInflater.From(Context);

            // Attaching to this makes the layout's children direct children of this LinearLayout.
            inflater.Inflate(this.TemplateId, this, true);

            locationText = FindViewById<FenrevioTextView>(Resource.Id.drawmapsearchbar_item_resulttext);
            locationText.SetSingleLine();

            // The hosting Context must implement IMvxLayoutInflaterHolder; any other context makes
            // this cast throw InvalidCastException.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            _bindingContext.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<DrawMapSearchResultsItem, LocationResultsJavaObj>();

                bindingSet.Bind(locationText).For(x => x.Text).To(x => x.Results.Description);
                
                bindingSet.Apply();
            });
        }
        
        /// <summary>
        /// Runs the base dispose first and then clears bindings, guarding against a binding context
        /// that was never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _bindingContext?.ClearAllBindings();
        }
    }
}
