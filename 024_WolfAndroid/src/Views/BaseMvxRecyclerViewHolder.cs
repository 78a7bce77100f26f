/*
 * Gives RecyclerView holders a typed fluent binding step that subclasses fill in and that runs
 * once a binding context is ready.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace Wolf.Android.Views
{
    public abstract class BaseMvxRecyclerViewHolder<TView, TViewModel> : MvxRecyclerViewHolder
        where TView : class, IMvxBindingContextOwner
        where TViewModel : class, IMvxViewModel
    {
        protected BaseMvxRecyclerViewHolder(View itemView, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            // DelayBind postpones creating the binding set until the holder has a data context, so
            // SetupBindings sees the item's view model.
            this.DelayBind(() =>
            {
                // The holder is cast to TView, so TView should be the concrete holder type.
                var bindingSet = (this as TView).CreateBindingSet<TView, TViewModel>();
                SetupBindings(bindingSet);
                bindingSet.Apply();
            });
        }

        /// <summary>
        /// Setups the bindings.
        /// </summary>
        /// <param name="bindingSet">Binding set.</param>
        protected abstract void SetupBindings(MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet);
    }
}
