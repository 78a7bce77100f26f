/*
 * Adapter for the headphone list that builds each row as a HeadphonePickerItemView and passes
 * along the theme flag it was constructed with. Each row gets its own binding context, built on
 * the parent's context and the adapter's layout inflater holder. The row layout is inflated
 * through that context, and the adapter's click and long-click commands are handed to the holder.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.InWorkout.HeadphonePicker;

namespace Wolf.Android.Views.InWorkout.HeadphonePicker
{
    public class HeadphonePickerItemAdapter : MvxRecyclerAdapter
    {
        private readonly bool useHeadlessBikeTheme;

        public HeadphonePickerItemAdapter(IMvxAndroidBindingContext bindingContext, bool useHeadlessBikeTheme)
            : base(bindingContext)
        {
            this.useHeadlessBikeTheme = useHeadlessBikeTheme;
        }

        /// <summary>
        /// This constructor takes the runtime's JNI handle and has no theme choice, so the flag
        /// falls back to false, the non-bike theme.
        /// </summary>
        public HeadphonePickerItemAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : this(javaReference, transfer, false)
        {
        }

        public HeadphonePickerItemAdapter(IntPtr javaReference,
            JniHandleOwnership transfer,
            bool useHeadlessBikeTheme) : base(javaReference, transfer)
        {
            this.useHeadlessBikeTheme = useHeadlessBikeTheme;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own context, so its bindings are separate and the holder can
            // clear them on disposal without touching other rows.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);

            var view = InflateViewForHolder(parent, viewType, context);

            var vh = new HeadphonePickerItemView(view, context, useHeadlessBikeTheme)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };

            return vh;
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself.
            return bindingContext.BindingInflate(Resource.Layout.view_headphone_picker_item, parent, false);
        }
    }
}
