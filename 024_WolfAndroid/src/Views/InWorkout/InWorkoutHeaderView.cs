/*
 * Builds the in-workout header as a swipeable pager with one page per distinct header type the
 * view model lists, plus left and right arrow buttons and a two-state pagination indicator. Each
 * page is created by mapping its header type to a view model type and deriving the view class name
 * by reflection. PageTypes and the adapter's pages share indices, so a pager position always maps
 * back to a header type. Every page change updates the arrow buttons, publishes the new type on an
 * observable and turns chart redrawing on or off. CleanUp detaches handlers and disposes the
 * pager, adapter, buttons and subjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.Util;
using Shire.Core.ShireMvx;
using Wolf.Android.Adapters;
using Wolf.Android.Controls;
using Wolf.Android.Views.InWorkout.Header.Pages;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout
{
    [Platform(PlatformAttribute.FormFactorType.All, typeof(InWorkoutHeaderViewModel))]
    public class InWorkoutHeaderView : BaseFragment<InWorkoutHeaderViewModel>, ViewPager.IOnPageChangeListener
    {
        // Members
        const long PageButtonFadeDuration = 100;
        /// <summary>
        /// Subjects exposed below as read-only observables; CleanUp disposes them and sets them to
        /// null.
        /// </summary>
        Subject<ViewPager> _whenViewPagerReady = new Subject<ViewPager>();
        Subject<object> _whenMusicButtonClicked = new Subject<object>();
        Subject<InWorkoutHeaderHudType> _whenPageChanged = new Subject<InWorkoutHeaderHudType>();
        /// <summary>
        /// Index i holds the header type of pager position i, filled in the same pass that builds
        /// the adapter's page list.
        /// </summary>
        List<InWorkoutHeaderHudType> PageTypes;
        MvxViewPagerFragmentAdapter adapter;
        public ViewPager ViewPager { get; private set; }
        ImageButton leftPageButton;
        ImageButton rightPageButton;
        /// <summary>
        /// Drawable resource ids for the right and left arrow images; -1 when the style attribute
        /// is missing, which EnableDisableViewAnimated turns into a transparent image.
        /// </summary>
        int chartsButton;
        int statsButton;
        InWorkoutHeaderPaginationView paginationView;
        /// <summary>
        /// Valid only between SetupPager and CleanUp, since it indexes PageTypes with the pager's
        /// current item.
        /// </summary>
        public InWorkoutHeaderHudType CurrentPageType => PageTypes[ViewPager.CurrentItem];
        public int BottomOfHeaderOnScreen => ViewPager.GetAbsoluteBottom();
        public IObservable<ViewPager> WhenViewPagerReady => _whenViewPagerReady;
        public IObservable<object> WhenMusicButtonClicked => _whenMusicButtonClicked;
        public IObservable<InWorkoutHeaderHudType> WhenViewPageChanged => _whenPageChanged;

        // Base Methods
        protected override int LayoutId => Resource.Layout.frag_in_workout_header;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Reads the arrow drawables from the activity theme; with no activity the built-in
            // chart and stats icons are used instead.
            var attr = Activity?.ObtainStyledAttributes(Resource.Styleable.InWorkoutHeaderView);

            if (attr != null)
            {
                chartsButton = attr.GetResourceId(Resource.Styleable.InWorkoutHeaderView_chartsButton, -1);
                statsButton = attr.GetResourceId(Resource.Styleable.InWorkoutHeaderView_statsButton, -1);
                // The typed array must be recycled once read, so it is released straight after the
                // two lookups.
                attr.Recycle();
            }
            else
            {
                chartsButton = Resource.Drawable.ic_charts;
                statsButton = Resource.Drawable.ic_stats;
            }

            SetupPager();

            // Set bindings
            this.CreateBindingSet<InWorkoutHeaderView, InWorkoutHeaderViewModel>().Apply();
        }

        public bool HandleTouchedInHeader(MotionEvent start, MotionEvent end)
        {
            // Hands the touch start/end pair to the visible page if it implements IHeaderPageView;
            // any other page, or a null result, counts as not handled.
            return (adapter.GetItem(ViewPager.CurrentItem) as IHeaderPageView)?.EvaluateClick(start, end) ?? false;
        }

        void SetupPager()
        {
            leftPageButton = View.FindViewById<ImageButton>(Resource.Id.leftPageButton);
            rightPageButton = View.FindViewById<ImageButton>(Resource.Id.rightPageButton);
            paginationView = View.FindViewById<InWorkoutHeaderPaginationView>(Resource.Id.paginationView);
            ViewPager = View.FindViewById<ViewPager>(Resource.Id.viewpager);
            PageTypes = new List<InWorkoutHeaderHudType>();
            // Without a pager or view model, PageTypes stays empty and no adapter is created.
            if (ViewPager != null && ViewModel != null)
            {
                // Distinct drops repeated types, and the lambda records each type in PageTypes
                // while ToList enumerates, keeping both lists index-aligned; for example [Stats,
                // Charts, Stats] yields two pages, Stats at 0 and Charts at 1.
                var fragmentInfos = ViewModel.HeaderPages.Distinct().Select(screenType =>
                {
                    PageTypes.Add(screenType);
                    return CreatePage(screenType);
                }).ToList();

                // Keeping every page as off-screen limit means no page fragment is destroyed while
                // swiping.
                ViewPager.OffscreenPageLimit = fragmentInfos.Count;
                adapter = new MvxViewPagerFragmentAdapter(Activity.ApplicationContext, fragmentInfos, FragmentManager);

                ViewPager.Adapter = adapter;

                if (PageTypes.Contains(InWorkoutHeaderHudType.Stats))
                {
                    // Set once the adapter is attached, so the pager opens on Stats instead of
                    // the first page.
                    ViewPager.CurrentItem = PageTypes.IndexOf(InWorkoutHeaderHudType.Stats);
                }

                // Removing first stops a second SetupPager run from attaching the handler twice.
                ViewPager.PageSelected -= PageSelected;
                ViewPager.PageSelected += PageSelected;
                ViewPager.AddOnPageChangeListener(this);
                // With zero or one page there is nothing to paginate, so the indicator is removed
                // from layout.
                if (fragmentInfos.Count < 2)
                {
                    paginationView.Visibility = ViewStates.Gone;
                }
                // The start page was chosen before the handlers were attached, so the button state
                // for it is set here explicitly.
                UpdateButtons(ViewPager.CurrentItem);

                // A Subject does not replay, so only subscribers already attached receive the
                // pager.
                _whenViewPagerReady.OnNext(ViewPager);
            }
        }

        public void OnPageSelected(int position)
        {
            // The indicator has only Left and Right; any position other than Left's integer value,
            // including a third page, shows Right.
            if (position == (int)InWorkoutHeaderPaginationView.Indicator.Left)
            {
                paginationView.SelectedIndicator = InWorkoutHeaderPaginationView.Indicator.Left;
            }
            else
            {
                paginationView.SelectedIndicator = InWorkoutHeaderPaginationView.Indicator.Right;
            }
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

        public void OnPageScrollStateChanged(int state) { }

        /// <summary>
        /// Setting PageTypes to null is also the signal ChartFragmentSelected checks after its
        /// await to detect teardown.
        /// </summary>
        protected override void CleanUp()
        {
            if (PageTypes != null)
            {
                PageTypes.Clear();
                PageTypes = null;
            }
            if (_whenViewPagerReady != null)
            {
                _whenViewPagerReady.Dispose();
                _whenViewPagerReady = null;
            }
            if(_whenPageChanged != null)
            {
                _whenPageChanged.Dispose();
                _whenPageChanged = null;
            }
            if (_whenMusicButtonClicked != null)
            {
                _whenMusicButtonClicked.Dispose();
                _whenMusicButtonClicked = null;
            }
            if (ViewPager != null)
            {
                // Handlers are detached before the pager is disposed so no page event reaches a
                // disposed fragment.
                ViewPager.RemoveOnPageChangeListener(this);
                ViewPager.PageSelected -= PageSelected;
                ViewPager.Dispose();
                ViewPager = null;
            }
            if (adapter != null)
            {
                adapter.Dispose();
                adapter = null;
            }
            if (leftPageButton != null)
            {
                leftPageButton.ClearAnimation();
                leftPageButton.Click -= LeftPageButtonClicked;
                leftPageButton = leftPageButton.DisposeSafe();
            }
            if (rightPageButton != null)
            {
                rightPageButton.ClearAnimation();
                rightPageButton.Click -= RightPageButtonClicked;
                rightPageButton = rightPageButton.DisposeSafe();
            }
            paginationView = paginationView?.DisposeSafe();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Click handlers exist only while resumed; remove-then-add keeps a repeated resume
            // from subscribing twice.
            leftPageButton.Click -= LeftPageButtonClicked;
            leftPageButton.Click += LeftPageButtonClicked;
            rightPageButton.Click -= RightPageButtonClicked;
            rightPageButton.Click += RightPageButtonClicked;
        }

        public override void OnPause()
        {
            base.OnPause();

            leftPageButton.Click -= LeftPageButtonClicked;
            rightPageButton.Click -= RightPageButtonClicked;
        }

        void LeftPageButtonClicked(object sender, EventArgs e)
        {
            // Guards against scrolling before the first page.
            if (ViewPager.CurrentItem > 0)
            {
                ScrollViewPager(-1);
            }
        }

        void RightPageButtonClicked(object sender, EventArgs e)
        {
            // adapter.Count - 1 is the last valid position, so the right arrow does nothing there.
            if (ViewPager.CurrentItem < adapter.Count - 1)
            {
                ScrollViewPager(1);
            }
        }

        /// <summary>
        /// Updates the indicator from the direction at once rather than waiting for the animated
        /// scroll, then sets the buttons for the target page; the page-selected handler will run
        /// for the new position as well.
        /// </summary>
        void ScrollViewPager(int offset)
        {
            paginationView.SelectedIndicator = offset > 0 ? InWorkoutHeaderPaginationView.Indicator.Right : InWorkoutHeaderPaginationView.Indicator.Left;
            var newPosition = ViewPager.CurrentItem + offset;
            ViewPager.SetCurrentItem(newPosition, true);
            UpdateButtons(newPosition);
        }

        /// <summary>
        /// async void because an event handler must return void; steps run as buttons, then the
        /// page-change notification, then chart handling.
        /// </summary>
        async void PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            UpdateButtons(e.Position);
            _whenPageChanged.OnNext(CurrentPageType);
            await ChartFragmentSelected();
        }

        async Task ChartFragmentSelected()
        {
            var chartFragmentType = typeof(ChartsHeaderPageView);
            // Finds the charts page by its fragment type; if it has not been created yet its
            // cached fragment is null and nothing is done.
            var chartFragment = adapter.Fragments?.FirstOrDefault(f => f.FragmentType == chartFragmentType)?.CachedFragment as ChartsHeaderPageView;
            if (chartFragment == null)
                return;

            if (CurrentPageType == InWorkoutHeaderHudType.Charts)
            {
                await chartFragment.InflateView();
                // CleanUp may have run during the await; CurrentPageType would then fail on the
                // null PageTypes, so stop here.
                if (PageTypes == null)
                    return;
            }

            // Also runs when leaving the charts page, which switches chart invalidation off.
            UpdateChartFragmentInvalidation(chartFragment);
        }

        private void UpdateChartFragmentInvalidation(ChartsHeaderPageView chartFragment)
        {
            // The chart redraws only while its page is current, and is forced to refresh on
            // arrival so it shows up-to-date data.
            chartFragment.ShouldBeInvalidatingChart = CurrentPageType == InWorkoutHeaderHudType.Charts;
            if (chartFragment.ShouldBeInvalidatingChart)
            {
                chartFragment.ForceUpdateChart();
            }
        }


        void UpdateButtons(int pageIndex)
        {
            // In a strength workout both arrows are hidden whatever the page.
            if (ViewModel.IsInStrengthWorkout)
            {
                EnableDisableViewAnimated(leftPageButton, false);
                EnableDisableViewAnimated(rightPageButton, false);
                return;
            }
            // Only positions 0 and 1 are handled: on 0 the right arrow shows the charts image, on
            // 1 the left arrow shows the stats image; any other index leaves both buttons
            // unchanged.
            if (pageIndex == 0)
            {
                EnableDisableViewAnimated(leftPageButton, false);
                EnableDisableViewAnimated(rightPageButton, true, chartsButton);
            }
            if (pageIndex == 1)
            {
                EnableDisableViewAnimated(leftPageButton, true, statsButton);
                EnableDisableViewAnimated(rightPageButton, false);
            }
        }

        /// <summary>
        /// resource 0 keeps the current image, -1 sets a transparent one, any other value sets that
        /// drawable.
        /// </summary>
        void EnableDisableViewAnimated(ImageButton button, bool enabled, int resource = 0)
        {
            var startAction = new AndroidRunnable(() =>
            {
                if (resource == -1)
                {
                    button.SetImageResource(Resource.Color.transparent);
                }
                else if (resource != 0)
                {
                    button.SetImageResource(resource);
                }

                // The button is made visible as the fade starts so a fade-in can be seen.
                if (enabled)
                {
                    button.Visibility = ViewStates.Visible;
                }
            });

            var endAction = new AndroidRunnable(() =>
            {
                try
                {
                    // Hiding after a fade-out leaves the button invisible but still taking layout
                    // space; the cleanup check and the caught exception cover a fragment torn down
                    // during the 100 ms fade.
                    if (!enabled && !IsCleanedUp && button != null)
                    {
                        button.Visibility = ViewStates.Invisible;
                    }
                }
                catch (ObjectDisposedException)
                {
                }
            });

            // A null button gets no animation and no change.
            button?.Animate().Alpha(enabled ? 1 : 0)

                .WithStartAction(startAction)
                .WithEndAction(endAction)
                .SetDuration(PageButtonFadeDuration)
                .Start();
        }

        MvxViewPagerFragmentAdapter.FragmentInfo CreatePage(InWorkoutHeaderHudType headerPageType)
        {
            var viewPageMapper = Mvx.GetSingleton<InWorkoutHeaderPageViewMapper>();
            var viewModelType = viewPageMapper.GetViewModelForType(headerPageType);
            // Every "Model" in the view model name is removed to get the view class name, e.g. a
            // type named ChartsHeaderPageViewModel gives ChartsHeaderPageView.
            var viewModelName = viewModelType.Name.Replace("Model", string.Empty);

            // Type.GetType with an unqualified name searches only the calling assembly and the
            // core library, and returns null when nothing matches.
            var viewType = Type.GetType($"Wolf.Android.Views.InWorkout.Header.Pages.{viewModelName}");
            return new MvxViewPagerFragmentAdapter.FragmentInfo(viewType, viewModelType);
        }
    }
}
