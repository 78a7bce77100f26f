/*
 * Creates the row view holders for the picker lists and inflates each row from the
 * item_bluetooth_picker layout with binding support. Each holder gets its own binding context,
 * built from the parent's context and the adapter's shared layout inflater holder. The holder also
 * receives the theme given to the adapter and the adapter's click and long-click handlers.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model;

namespace Wolf.Android.Views.BluetoothDevicePicker.Picker
{
    public class PickerItemAdapter : MvxRecyclerAdapter
    {
        private readonly Theme appTheme;

        public PickerItemAdapter(IMvxAndroidBindingContext bindingContext, Theme appTheme) : base(bindingContext)
        {
            this.appTheme = appTheme;
        }

        /// <summary>
        /// The Xamarin runtime uses this constructor to wrap an existing Java object. It leaves
        /// appTheme at its default value.
        /// </summary>
        public PickerItemAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var itemView = InflateViewForHolder(parent, viewType, context);

            return new PickerItemView(itemView, context, appTheme)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType,
            IMvxAndroidBindingContext bindingContext)
        {
            // attachToRoot is false because RecyclerView attaches row views itself. Passing parent
            // still lets the row's layout parameters be resolved against it.
            return bindingContext.BindingInflate(Resource.Layout.item_bluetooth_picker, parent, false);
        }
    }
}
