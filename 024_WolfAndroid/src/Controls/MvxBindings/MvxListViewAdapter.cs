using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace Wolf.Android.Controls.MvxBindings
{
    /// <summary>
    /// A list item view made in code (not inflated from a template) that binds to its item.
    /// </summary>
    public interface IMvxListItem : IMvxListItemView, IMvxBindingContextOwner
    {
    }

    /// <summary>
    /// An MvvmCross list adapter whose item views the subclass makes in code for each item, by the template id it
    /// picks for the item's position (the adapter's layout id unless the subclass says otherwise).
    /// </summary>
    public abstract class MvxListViewAdapter<T> : MvxAdapter
    {
        private readonly int layoutResId;

        protected MvxListViewAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected MvxListViewAdapter(Context context, IMvxAndroidBindingContext bindingContext, int layoutResId)
            : base(context, bindingContext)
        {
            this.layoutResId = layoutResId;
        }

        /// <summary>An adapter whose subclass sets its templates itself (ItemTemplateId, GetTemplateIdForPosition).</summary>
        protected MvxListViewAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        {
        }

        /// <summary>Makes the view of an item for the template id its position gave.</summary>
        protected abstract IMvxListItemView CreateViewBasedOnInfo(T dataContext, int templateId);

        protected virtual int GetTemplateIdForPosition(int position) => layoutResId;

        public override View GetView(int position, View convertView, ViewGroup parent)
            => GetView(position, convertView, parent, GetTemplateIdForPosition(position));

        protected override IMvxListItemView CreateBindableView(object dataContext, int templateId)
            => CreateViewBasedOnInfo(dataContext is T item ? item : default(T), templateId);
    }
}
