/*
 * Feeds a view pager with fragments built on demand from a list of fragment-type and
 * view-model-type entries. The first time an entry is needed, its fragment is created by
 * reflection and given a view model loaded through the MvvmCross loader. The entry's optional init
 * callback then receives that view model, and the fragment is kept in the entry, so later GetItem
 * calls return the same instance. PreCacheFragments builds every missing fragment up front.
 * PopulateFragment works on a fragment that GetItem or PreCacheFragments has already built.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wolf.Android.Views;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Adapters
{
    public class LazyLoadFragmentPagerAdapter : FragmentStatePagerAdapter
    {
        public override int Count => Fragments.Count();

        public List<LazyLoadFragmentInfo> Fragments { get; private set; }

        /// <summary>
        /// Runtime constructor used when a managed wrapper is rebuilt around an existing Java
        /// object; Fragments is left unset here.
        /// </summary>
        public LazyLoadFragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Copies the entries into a list whose order fixes each page's position; the context
        /// argument is not stored.
        /// </summary>
        public LazyLoadFragmentPagerAdapter(Context context, IEnumerable<LazyLoadFragmentInfo> fragments, FragmentManager fm) : base(fm)
        {
            Fragments = fragments.ToList();
        }

        /// <summary>
        /// Expects the fragment at index to exist already; the list indexer throws for an index
        /// outside 0..Count-1.
        /// </summary>
        public void PopulateFragment(int index)
        {
            var fragInfo = Fragments[index];
            fragInfo.CachedFragment.Populate();
        }

        public void PreCacheFragments()
        {
            // preload the fragments to reduce the time from when the user selects a fragment to when the fragment becomes populated
            foreach (var fragInfo in Fragments.Where(fragInfo => fragInfo.CachedFragment == null))
            {
                GenerateCachedFragment(fragInfo);
            }
        }

        /// <summary>
        /// Builds the fragment on the first request for a position and returns the cached instance
        /// afterwards; returns null when FragmentType does not yield a BaseLazyLoadFragment.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            var fragInfo = Fragments[position];
            if (fragInfo.CachedFragment == null
                && !GenerateCachedFragment(fragInfo))
            {
                return null;
            }

            return fragInfo.CachedFragment;
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor; a type that isn't a
        /// BaseLazyLoadFragment gives null from the as cast, so this returns false, CachedFragment
        /// stays null and a later call tries again.
        /// </summary>
        static bool GenerateCachedFragment(LazyLoadFragmentInfo fragInfo)
        {
            fragInfo.CachedFragment = Activator.CreateInstance(fragInfo.FragmentType) as BaseLazyLoadFragment;
            if (null == fragInfo.CachedFragment)
            {
                return false;
            }

            // The request carries only ViewModelType, with no parameter or presentation bundles;
            // the loader is resolved from the IoC container on each call.
            var request = new MvxViewModelRequest(fragInfo.ViewModelType, null, null, null);

            ((IMvxView)fragInfo.CachedFragment).ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);

            // The Task that Init returns is discarded, so the fragment can be handed out before
            // that work finishes; a view model that isn't a BaseViewModel reaches Init as null.
            fragInfo.Init?.Invoke(((IMvxView)fragInfo.CachedFragment).ViewModel as BaseViewModel);

            return true;
        }

        public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
        {
            //just don't do the default implementation that calls super, super.restoreState will cause an exception
        }

        /// <summary>
        /// Empties and drops the entry list, with its cached fragments, before the base adapter is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Fragments?.Clear();
            Fragments = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// One pager page: the fragment type, its view-model type, an optional init callback, and
        /// the fragment instance the adapter caches here once built.
        /// </summary>
        public class LazyLoadFragmentInfo
        {
            public LazyLoadFragmentInfo(Type fragmentType, Type viewModelType, Func<BaseViewModel, Task> init = null)
            {
                FragmentType = fragmentType;
                ViewModelType = viewModelType;
                Init = init;
            }

            public Type FragmentType { get; set; }

            public Type ViewModelType { get; set; }

            public Func<BaseViewModel, Task> Init { get; set; }

            public BaseLazyLoadFragment CachedFragment { get; set; }
        }
    }
}
