/*
 * Builds pager pages from a list of FragmentInfo entries and creates each fragment only the first
 * time it is requested. GetItem creates the fragment by reflection, loads a view model of
 * ViewModelType through the MvvmCross loader, and passes it to the optional Init callback. The
 * fragment is then stored in its entry, so later calls return the same instance. Clicks from
 * clickable fragments are raised again as ItemClicked. RestoreState does nothing, so saved adapter
 * state is never applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Shire.Android.ShireMvx;
using Wolf.Android.Views;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Adapters
{
    public class MvxViewPagerFragmentAdapter : FragmentStatePagerAdapter
    {
        private readonly Context context;
        public event EventHandler ItemClicked;

        public override int Count => Fragments.Count();
        public List<FragmentInfo> Fragments { get; private set; }

        public MvxViewPagerFragmentAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MvxViewPagerFragmentAdapter(Context context, IEnumerable<FragmentInfo> fragments, FragmentManager fm) : base(fm)
        {
            this.context = context;
            // The sequence is copied into a list once, so later changes to the caller's collection
            // do not change the pages.
            Fragments = fragments.ToList();
        }

        public override global::AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            var item = Fragments[position];
            if (item.CachedFragment == null) {
                item.CachedFragment = Activator.CreateInstance(item.FragmentType) as ShireFragment;
                // If FragmentType is not a ShireFragment, the cache stays null and GetItem returns
                // null, so the next call tries again.
                if (item.CachedFragment == null) return null;
                var request = new MvxViewModelRequest(item.ViewModelType, null, null, null);
                ((IMvxView)item.CachedFragment).ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
                // The Task returned by Init is not awaited, so the fragment is returned while Init
                // may still be running.
                item.Init?.Invoke(((IMvxView)item.CachedFragment).ViewModel as BaseViewModel);
            }

            if (item.CachedFragment is BaseClickableFragment clickableFragment)
            {
                // Removing the handler before adding it keeps a single subscription when the same
                // cached fragment is returned again.
                clickableFragment.Click -= ViewPagerClicked;
                clickableFragment.Click += ViewPagerClicked;
            }

            return item.CachedFragment;
        }

        public void ViewPagerClicked(object sender, EventArgs e)
        {
            ItemClicked?.Invoke(sender, e);
        }

        protected virtual string FragmentJavaName(Type fragmentType)
        {
            // Example: namespace Wolf.Android.Views with type HomeFragment gives
            // wolf.android.views.HomeFragment. With no namespace, only the type name is returned.
            var ns = fragmentType.Namespace ?? "";
            if (ns.Length > 0) {
                ns = ns.ToLowerInvariant() + ".";
            }

            return ns + fragmentType.Name;
        }

        public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
        {
            // Prevent crash because somehow it's trying to restore our cached fragments.
        }

        public class FragmentInfo
        {
            public FragmentInfo(Type fragmentType, Type viewModelType, Func<BaseViewModel, System.Threading.Tasks.Task> init = null)
            {
                FragmentType = fragmentType;
                ViewModelType = viewModelType;
                Init = init;
            }

            public Type FragmentType { get; set; }
            public Type ViewModelType { get; set; }
            public Func<BaseViewModel, System.Threading.Tasks.Task> Init { get; set; }
            /// <summary>
            /// Set by GetItem on first use and reused after that.
            /// </summary>
            public global::AndroidX.Fragment.App.Fragment CachedFragment { get; set; }
        }
    }
}
