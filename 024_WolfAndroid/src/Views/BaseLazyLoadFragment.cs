/*
 * Declares a fragment base that implements ILazyLoadFragment by making each subclass supply
 * Populate, plus a generic variant that casts ViewModel to its type.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Wolf.Android.Views
{
    public abstract class BaseLazyLoadFragment : BaseFragment, ILazyLoadFragment
    {
        #region ILazyLoadFragment Members

        public abstract void Populate();

        #endregion
    }

    public abstract class BaseLazyLoadFragment<TViewModel> : BaseLazyLoadFragment
        where TViewModel : class, MvvmCross.Core.ViewModels.IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
