using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using Shire.Android.ShireMvx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wolf.Core.Controls;

namespace Wolf.Android.Adapters
{
    /// <summary>
    /// ViewPager whose pages come from a ViewPagerSource; the selected page is mirrored into the
    /// source's CurrentPage and back.
    /// </summary>
    public class LazyLoadViewPager : ViewPager
    {
        /// <summary>
        /// When true, touch handling, interception and horizontal scroll checks all return false,
        /// so the user cannot swipe pages.
        /// </summary>
        public bool SwipeLocked { get; set; }
        public bool SmoothTransitions { get; set; } = true;
        private ViewPagerSource source;

        // 3 basic constructors
        public LazyLoadViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public LazyLoadViewPager(Context context) : base(context) { }
        public LazyLoadViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Why is this separate? because we need to be able to have the fragments pre-cached for super fast switching, but CreateAdapter is asynchronous thanks to the VM loader
        /// and you can only bind to the ViewPager once, on the UI thread. (I know I could preload the viewmodels themselves, but I want the child views to run their Initialize code)
        /// </summary>
        public async Task<LazyLoadFragmentPagerAdapter> CreateAdapter(ViewPagerSource source, FragmentManager fm)
        {
            // Stored here because BindAdapter and Dispose read it; BindAdapter must run after this
            // call, or source is null there.
            this.source = source;
            var adapter = CreateAdapter(source, Context, fm);
            // Fragments are built before binding so switching pages later needs no creation work.
            adapter.PreCacheFragments();
            return adapter;
        }

        /// <summary>
        /// Run on the UI thread once CreateAdapter has finished.
        /// </summary>
        public void BindAdapter(LazyLoadFragmentPagerAdapter adapter, FragmentManager fm)
        {
            Adapter = adapter;
            // Unsubscribing first keeps a repeated bind from adding a second OnPageSelected
            // handler.
            PageSelected -= OnPageSelected;
            PageSelected += OnPageSelected;

            // note: subscriptions are uni-directional because if the VM source needlessly spams the same value, we'll drain the application (instant recursive StackOverflow/OutOfMemory loop)
            source.CurrentPage.Changed += SourcePageChanged;
        }

        /// <summary>
        /// Page changes made by a swipe are written into the view-model value.
        /// </summary>
        private void OnPageSelected(object sender, PageSelectedEventArgs e)
        {
            // forward android callback back to Vm
            source.CurrentPage.Value = e.Position;
        }

        private void SourcePageChanged(object sender, EventArgs e)
        {
            // The comparison stops a value that already matches from calling SetCurrentItem again,
            // which would raise PageSelected and write the value once more.
            if (CurrentItem != source.CurrentPage.Value) {
                SetCurrentItem(source.CurrentPage.Value, SmoothTransitions);
            }

            (Adapter as LazyLoadFragmentPagerAdapter)?.PopulateFragment(this.CurrentItem);
        }

        /// <summary>
        /// View models with no fragment type are skipped, so adapter positions can differ from
        /// positions in the source.
        /// </summary>
        private static LazyLoadFragmentPagerAdapter CreateAdapter(ViewPagerSource source, Context context, FragmentManager fm)
        {
            var clean = new List<LazyLoadFragmentPagerAdapter.LazyLoadFragmentInfo>();
            // If the lookup cannot be resolved, the adapter is built with no pages.
            if (Mvx.TryResolve<IViewTypeLookup>(out var viewTypeLookup))
            {
                foreach(var vm in source)
                {
                    var ft = viewTypeLookup.GetFragmentType(vm);
                    if (ft == null) {
                        fenreVio.Logger.Log.Warn("MvxTrace", "LazyLoadViewPager: Could not find fragment type for VM: " + vm.Name + "!!", null);
                        continue;
                    }
                    clean.Add(new LazyLoadFragmentPagerAdapter.LazyLoadFragmentInfo(ft, vm, null));
                }
            }
            else
                fenreVio.Logger.Log.Warn("MvxTrace", "LazyLoadViewPager: Could not resolve ViewTypeLookup!!", null);

            return new LazyLoadFragmentPagerAdapter(context, clean, fm);
        }

        /// <summary>
        /// Winner Winner Chicken Dinner
        /// Because viewpager.. dies here.. if the CHILDREN of the viewpager cannot be Disallow'ed!!!!!
        /// disallow-bypassing rules (copied from Android SDK's HorizontalScrollView implementation)
        /// - Pager is scrollable iff ViewPager.SwipeLocked is false
        /// - ChildView NEVER intercepts touch events on Pager (Game Hud is children)
        /// - Pager DOES NOT intercepts when ChildView wants touch events (Game Hud does not receive touch events when wanted)
        ///   (to do that we can set NestedScrollingEnabled to false which make Game Hud intercepts without Pager can disallow it)
        /// - ChildView gets fully-handled MotionEvent from Pager if Pager DOES NOT INTERCEPTS MotionEvent
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) { return !SwipeLocked && base.OnTouchEvent(e); }
        /// <summary>
        /// Returning false here lets child views such as the game HUD keep touch events while
        /// swiping is locked.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev) { return !SwipeLocked && base.OnInterceptTouchEvent(ev); }
        public override bool CanScrollHorizontally(int direction) { return !SwipeLocked && base.CanScrollHorizontally(direction); }

        /// <summary>
        /// Handlers are detached and the source dropped so the view model keeps no reference to
        /// this pager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            PageSelected -= OnPageSelected;
            if (source?.CurrentPage != null)
                source.CurrentPage.Changed -= SourcePageChanged;
            source = null;
            // Adapter is set to whatever DisposeSafe returns.
            Adapter = Adapter.DisposeSafe();

            base.Dispose(disposing);
        }
    }
}
