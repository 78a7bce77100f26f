// Stand-in for MvvmCross 5.x MvvmCross.Droid.Support.V4 (MvxFragmentActivity, MvxFragment, MvxDialogFragment) on the
// AndroidX fragment types: the fragment activity is an Mvx activity (view model from its intent, layout inflated
// with bindings, lifecycle reported); a fragment or dialog fragment carries the view model it is given as its binding
// context's data context, inflates its layout through that context (BindingInflate) and clears its bindings when its
// view is destroyed.
using System;
using Fragment = AndroidX.Fragment.App.Fragment;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;

namespace MvvmCross.Droid.Support.V4
{
    public abstract class MvxFragmentActivity : FragmentActivity, IMvxAndroidView
    {
        protected MvxFragmentActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        protected MvxFragmentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.OnViewCreate(bundle);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            this.OnViewNewIntent();
        }

        protected override void OnStart()
        {
            base.OnStart();
            MvxActivityViewExtensions.OnLifetimeEvent(this, (listener, activity) => listener.OnStart(activity));
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            MvxActivityViewExtensions.OnLifetimeEvent(this, (listener, activity) => listener.OnRestart(activity));
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxActivityViewExtensions.OnLifetimeEvent(this, (listener, activity) => listener.OnResume(activity));
        }

        protected override void OnPause()
        {
            MvxActivityViewExtensions.OnLifetimeEvent(this, (listener, activity) => listener.OnPause(activity));
            base.OnPause();
        }

        protected override void OnStop()
        {
            MvxActivityViewExtensions.OnLifetimeEvent(this, (listener, activity) => listener.OnStop(activity));
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            this.OnViewDestroy();
            base.OnDestroy();
        }

        /// <summary>Inflates the layout with its bindings.</summary>
        public override void SetContentView(int layoutResId)
        {
            SetContentView(this.BindingInflate(layoutResId, null));
        }
    }

    /// <summary>The layout inflater of the fragment's activity.</summary>
    internal sealed class MvxFragmentInflaterHolder : IMvxLayoutInflaterHolder
    {
        private readonly Fragment fragment;

        public MvxFragmentInflaterHolder(Fragment fragment)
        {
            this.fragment = fragment;
        }

        public LayoutInflater LayoutInflater => fragment.Activity?.LayoutInflater;
    }

    /// <summary>
    /// In this stub, nothing loads a view model when a fragment is created or recreated; it only
    /// carries the one assigned to ViewModel. MvvmCross's own fragments can restore theirs from
    /// saved state.
    /// </summary>
    public class MvxFragment : Fragment, IMvxView, IMvxBindingContextOwner, IMvxDataConsumer
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentInflaterHolder(this));
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentInflaterHolder(this));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet()
        {
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext?.ClearAllBindings();
        }
    }

    public class MvxDialogFragment : DialogFragment, IMvxView, IMvxBindingContextOwner, IMvxDataConsumer
    {
        public MvxDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentInflaterHolder(this));
        }

        protected MvxDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentInflaterHolder(this));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet()
        {
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext?.ClearAllBindings();
        }
    }
}
