/*
 * Base for bound fragments: the subclass supplies LayoutId, which is inflated with MvvmCross
 * bindings into the container without attaching it. When a view model is set, property
 * dependencies are registered on the fragment. Resume and pause flip the ShireBaseViewModel's
 * IsVisible flag, and OnDestroy clears bindings, runs the subclass CleanUp and disposes the view
 * model once, guarded by isCleanedUp.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using Shire.Core.Interfaces;
using Shire.Core.ShireMvx;
using Shire.Core.PropertyDependency;

namespace Shire.Android.ShireMvx
{
    public abstract class ShireFragment
        : MvxFragment, IShowMessage
    {
        private bool isCleanedUp;
        #region Abstractions
        protected abstract int LayoutId { get; }
        /// <summary>
        /// Lets subclasses check whether the one-time cleanup in OnDestroy has already run.
        /// </summary>
        protected bool IsCleanedUp => isCleanedUp;

        #endregion

        protected abstract void CleanUp();
        protected ShireBaseViewModel baseViewModel => ViewModel as ShireBaseViewModel;
        public override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Runs on every view model assignment, after the base has handled it.
            this.RegisterDependencies();
		}
	    #region IShowMessage
		public event EventHandler OnMessageShown;
        public virtual void ShowMessage(string message)
        {
            // Long toast, then OnMessageShown is raised 3500 ms later from a thread-pool task.
            Toast.MakeText(Activity.ApplicationContext, message, ToastLength.Long).Show();
            Task.Run(async () =>
            {
                await Task.Delay(3500);
                OnMessageShown?.Invoke(this, EventArgs.Empty);
            });
        }
        #endregion
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return this.BindingInflate(LayoutId, container, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            if (null != baseViewModel)
            {
                // IsVisible is set before OnAfterViewShown so the view model already counts as
                // visible in that callback.
                baseViewModel.IsVisible = true;
                baseViewModel.OnAfterViewShown();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            if (null != baseViewModel)
            {
                baseViewModel.IsVisible = false;
            }
        }

        /// <summary>
        /// Sealed so subclasses cannot hook view destruction; it only forwards.
        /// </summary>
        public sealed override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        public sealed override void OnDestroy()
        {
            base.OnDestroy();
            // A repeated OnDestroy returns here, so CleanUp and disposal run at most once.
            if (isCleanedUp)
            {
                return;
            }
            BindingContext?.ClearAllBindings();
            // CleanUp runs after bindings are cleared and before the view model is disposed and
            // set to null.
            CleanUp();
            isCleanedUp = true;
            baseViewModel?.Dispose();
            ViewModel = null;
        }

        protected sealed override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
