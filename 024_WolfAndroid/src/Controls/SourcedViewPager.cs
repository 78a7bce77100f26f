/*
 * A ViewPager kept in two-way sync with a ViewPagerSource. BindSource builds a fragment adapter
 * from the source's view-model types and links the pager's selected page to the source's
 * CurrentPage. A user swipe writes the new position into CurrentPage, and a change to CurrentPage
 * moves the pager. SwipeLocked turns off touch paging while leaving page changes driven by the
 * source working.
 */
#region

using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Wolf.Android.Adapters;
using Wolf.Core.Controls;
using MvvmCross.Platform;
using AndroidX.ViewPager.Widget;
using Shire.Android.ShireMvx;
using AndroidX.Fragment.App;

#endregion

namespace Wolf.Android.Controls
{
    public class SourcedViewPager : ViewPager
    {
        private ViewPagerSource source;

        public bool SwipeLocked { get; set; }
        /// <summary>
        /// Used only for page changes driven by the source through SourcePageChanged.
        /// </summary>
        public bool SmoothTransitions { get; set; } = true;

        #region Constructors

        public SourcedViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SourcedViewPager(Context context) : base(context) { }
        public SourcedViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        #endregion

        public void BindSource(ViewPagerSource source, FragmentManager fm)
        {
            if (this.source != null) this.source.CurrentPage.Changed -= SourcePageChanged;
            this.source = source;

            Adapter = CreateAdapter(source, Context, fm);

            // Removing the handler before adding it keeps exactly one OnPageSelected subscription,
            // however many times BindSource is called.
            PageSelected -= OnPageSelected;
            PageSelected += OnPageSelected;

            // The handler is removed from any previous source above, so binding again does not
            // leave the old source holding a reference to this pager.
            this.source.CurrentPage.Changed += SourcePageChanged;
        }

        private void OnPageSelected(object sender, PageSelectedEventArgs e)
        {
            source.CurrentPage.Value = e.Position;
        }

        private void SourcePageChanged(object sender, EventArgs e)
        {
            // The inequality check ends the round trip: a swipe sets CurrentPage in
            // OnPageSelected, and its Changed event reaches here while the pager already shows
            // that page, so no second SetCurrentItem is issued.
            if (CurrentItem != source.CurrentPage.Value) SetCurrentItem(source.CurrentPage.Value, SmoothTransitions);
        }

        /// <summary>
        /// Pages follow the source's enumeration order. A type with no fragment is skipped with a
        /// warning, which moves every later page down one position. If IViewTypeLookup cannot be
        /// resolved, the adapter is built with no pages.
        /// </summary>
        private static MvxViewPagerFragmentAdapter CreateAdapter(ViewPagerSource source, Context context, FragmentManager fm)
        {
            var fragmentInfos = new List<MvxViewPagerFragmentAdapter.FragmentInfo>();

            if (Mvx.TryResolve(out IViewTypeLookup vtl))
            {
                foreach (var vmType in source)
                {
                    var fragmentType = vtl.GetFragmentType(vmType);

                    if (fragmentType == null)
                    {
                        fenreVio.Logger.Log.Warn("MvxTrace", "SourcedViewPager: Could not find fragment type for VM: " + vmType.Name + "!!");
                        continue;
                    }

                    fragmentInfos.Add(new MvxViewPagerFragmentAdapter.FragmentInfo(fragmentType, vmType, null));
                }
            }
            else fenreVio.Logger.Log.Warn("MvxTrace", "SourcedViewPager: Could not resolve ViewTypeLookup!!");

            return new MvxViewPagerFragmentAdapter(context, fragmentInfos, fm);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // If the swipe is locked, do nothing.
            if (SwipeLocked)
                return false;

            return base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // If the swipe is locked, do nothing.
            if (SwipeLocked)
                return false;

            return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// Reporting no horizontal scroll while locked tells code that probes this, such as an
        /// enclosing scroll container, that the pager cannot take a horizontal drag.
        /// </summary>
        public override bool CanScrollHorizontally(int direction)
        {
            // If the swipe is locked, do nothing.
            if (SwipeLocked)
                return false;

            return base.CanScrollHorizontally(direction);
        }
    }
}
