/*
 * Shows the calendar as a scrolling list of events whose sections come from the view model, and
 * keeps the position of today's section in view. SetupView looks up the views, binds them to the
 * view model and attaches a CalendarListViewAdapter. The view model's TodaySection,
 * InitialLoadComplete and ShouldCenterToToday values arrive as bound properties that trigger
 * scrolling to today. Scroll events fade the up and down buttons in or out depending on where
 * today's row is, and sampled scroll events load more pages when the user nears either end of the
 * list. CleanUp unhooks and disposes everything and sets a flag that stops later scroll and load
 * callbacks.
 */
using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Util;
using Pelrenia.Core.Util;
using System;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Android.Util;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Calendar;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.FieldBinding;
using Android.Views;
using Android.Runtime;
using MvvmCross.Binding;
using Wolf.Android.Converters;
using Wolf.Core.Models;
using Wolf.Android.Controls;
using Shire.Android;

namespace Wolf.Android.Views.Calendar
{
    [Activity(Theme = "@style/MainToolbarTheme.Light.NoAnimation", ConfigurationChanges = (ConfigChanges)560)]
    public partial class CalendarView : MainToolbarView<CalendarViewModel>
    {

        #region Properties
        /// <summary>
        /// Number of rows from either end of the list within which a scroll triggers loading
        /// another page.
        /// </summary>
        const int LoadBuffer = 15;
        /// <summary>
        /// Fade time in milliseconds for the scroll-to-today buttons.
        /// </summary>
        const long ButtonAnimationDuration = 250;
        /// <summary>
        /// Length in milliseconds of the value animation started after the first load.
        /// </summary>
        const long LoadCompleteAnimationDuration = 500;

        ValueAnimator animator;

        public int HomeSection { get; set; }

        /// <summary>
        /// The view model's flag arrives here through a binding. OnInitialLoad runs only when the
        /// value changes from false to true, so setting true again has no effect.
        /// </summary>
        public bool InitialLoadComplete
        {
            get => _initialLoadComplete;
            set
            {
                if (_initialLoadComplete != value)
                {
                    _initialLoadComplete = value;
                    if (_initialLoadComplete)
                    {
                        OnInitialLoad();
                    }
                }
            }
        }

        bool _initialLoadComplete;

        /// <summary>
        /// Works as a trigger: each true pushed by the binding scrolls to today's row. The getter
        /// always returns false, so no state is kept.
        /// </summary>
        public bool ShouldCenterToToday
        {
            set
            {
                if (value)
                {
                    listView?.SmoothScrollToPositionFromTop(FlattenedHomeRow, 0);
                }
            }
            get
            {
                return false;
            }
        }

        MvxHeaderSupportListView listView;
        CalendarListViewAdapter adapter;

        ImageButton scrollUp;
        ImageButton scrollDown;

        IDisposable scrolledSub;
        IDisposable scrollObservable;
        bool disposed;
        bool loadingMore;
        /// <summary>
        /// List position of today's section, found by asking the adapter where that section object
        /// sits in the list. If HomeSection is out of range, 0 is used, so with 4 sections and
        /// HomeSection 4 the list scrolls to the top.
        /// </summary>
        int FlattenedHomeRow
        {
            get
            {
                if (HomeSection >= ViewModel.Events.Count)
                    return 0;
                var homeSection = ViewModel.Events[HomeSection];
                var flattenedHomeRow = adapter.GetPosition(homeSection);

                return flattenedHomeRow;
            }
        }
        #endregion

        #region Overrides
        protected override int LayoutResId => Resource.Layout.CalendarView;
        protected override int? MainLayoutId => Resource.Id.RecyclerView;
        protected override int? ShowAnimationId => Resource.Animation.abc_grow_fade_in_from_bottom_only;
        protected override int? HideAnimationId => Resource.Animation.abc_shrink_fade_out_from_bottom_only;
        public override bool ShowFooterShadow => true;
        protected override void SetupView()
        {
            base.SetupView();

            // Both buttons start fully transparent. CheckForTodayVisiblity later fades them in or
            // out according to where today's row is.
            scrollUp = FindViewById<ImageButton>(Resource.Id.scrollUpToCurrentWeekButton);
            scrollDown = FindViewById<ImageButton>(Resource.Id.scrollDownToCurrentWeekButton);
            scrollUp.Alpha = 0;
            scrollDown.Alpha = 0;
            scrollUp.Click += ScrollToToday;
            scrollDown.Click += ScrollToToday;

            Toolbar.TitleText = AppStrings.Calendar;
            listView = FindViewById<MvxHeaderSupportListView>(Resource.Id.RecyclerView);
            var footerLoading = FindViewById<FooterLoadingView>(Resource.Id.footerView);

            var noWorkoutsLayout = FindViewById<LinearLayout>(Resource.Id.NoWorkoutsView);
            var noWorkoutsText = FindViewById<FenrevioTextView>(Resource.Id.NoWorkoutsText);
            var createWorkoutText = FindViewById<FenrevioTextView>(Resource.Id.CreateWorkoutText);

            // Inverted converter shared by both scroll buttons, so they are gone while Loading is
            // true. The footer spinner uses a non-inverted one and shows only while loading.
            var visibilityConverter = new VisibilityGoneValueConverter(invert: true);
            var bindingSet = this.CreateBindingSet<CalendarView, CalendarViewModel>();
            bindingSet
                .Bind(footerLoading)
                    .For(x => x.Visibility)
                    .To(vm => vm.Loading)
                    .WithConversion(new VisibilityGoneValueConverter(false), null);
            bindingSet
                .Bind(scrollUp)
                    .For(x => x.Visibility)
                    .To(vm => vm.Loading)
                    .WithConversion(visibilityConverter, null);
            bindingSet
                .Bind(scrollDown)
                    .For(x => x.Visibility)
                    .To(vm => vm.Loading)
                    .WithConversion(visibilityConverter, null);
            bindingSet
                .Bind(listView)
                    .For(x => x.ItemsSource)
                    .To(x => x.Events);
            bindingSet
                .Bind(listView)
                    .For(MvxBindingHelpers.ItemClickEvent(listView))
                    .To(vm => vm.WorkoutDetailsCommand);
            bindingSet
                .Bind(listView)
                    .For(x => x.Visibility)
                    .To(vm => vm.HasEvents)
                    .WithConversion(new VisibilityGoneValueConverter(false), null);
            // These bindings push view model state into this view's own properties, whose setters
            // do the scrolling.
            bindingSet
                .Bind(this)
                    .For(x => x.HomeSection)
                    .To(vm => vm.TodaySection);
            bindingSet
                .Bind(this)
                    .For(x => x.InitialLoadComplete)
                    .To(vm => vm.InitialLoadComplete);
            bindingSet
                .Bind(this)
                    .For(x => x.ShouldCenterToToday)
                    .To(vm => vm.ShouldCenterToToday);
            bindingSet
                .Bind(noWorkoutsLayout)
                    .For(x => x.Visibility)
                    .To(vm => vm.HasEvents)
                    .WithConversion(new InvertedVisibilityGoneValueConverter())
                    .OneWay();
            bindingSet
                .Bind(noWorkoutsText)
                    .For(x => x.Text)
                    .To(vm => vm.NoWorkoutsText)
                    .OneTime().OneWay();
            bindingSet
                .Bind(createWorkoutText)
                    .For(x => x.Text)
                    .To(vm => vm.CreateWorkoutText)
                    .OneTime().OneWay();
            bindingSet
                .Bind(createWorkoutText)
                    .For(MvxBindingHelpers.ClickEvent(createWorkoutText))
                    .To(vm => vm.CreateWorkoutClicked);
            bindingSet
                .Bind(this)
                    .For("Message")
                    .To(vm => vm.ErrorMessage).OneWay();
            this.AddToolbarBindings(bindingSet);

            // Apply runs before the adapter is created, so all the bindings above are set up
            // first.
            bindingSet.Apply();

            adapter = new CalendarListViewAdapter(this, BindingContext as IMvxAndroidBindingContext);
            listView.Adapter = adapter;
            
        }

        public override void WhenNeedsWebViewSetup(bool hasInternet)
        {
            // On tablets the web view setup in the base class is skipped.
            if (IsTablet)
            {
                return;
            }

            base.WhenNeedsWebViewSetup(hasInternet);
        }

        protected override void CleanUp()
        {
            // Each handler is detached before its object is disposed, so no event reaches a
            // disposed view or a field that is now null.
            if (animator != null)
            {
                animator.Update -= Animate_Load_Update;
                animator.Dispose();
                animator = null;
            }
            if(scrolledSub != null)
            {
                scrolledSub.Dispose();
                scrolledSub = null;
            }
            if(scrollObservable != null)
            {
                scrollObservable.Dispose();
                scrollObservable = null;
            }
            if(scrollUp != null)
            {
                scrollUp.Click -= ScrollToToday;
                scrollUp.Dispose();
                scrollUp = null;
            }
            if(scrollDown != null)
            {
                scrollDown.Click -= ScrollToToday;
                scrollDown.Dispose();
                scrollDown = null;
            }
            if (listView != null)
            {
                listView.Scroll -= CheckForTodayVisiblity;
                listView.Adapter = null;
                listView.Dispose();
                listView = null;
                adapter?.Dispose();
                adapter = null;
            }
            base.CleanUp();
            // Set last. ScrollToToday and LoadMoreLogs check it and return once the view has been
            // cleaned up.
            disposed = true;
        }
        #endregion

        #region Lifecycle
        protected override void OnResume()
        {
            // Both the one-time suppression and ShouldAnimate are set before base.OnResume runs. A
            // null view model counts as false.
            if(ViewModel?.ShouldAnimateFeed ?? false)
            {
                SuppressMainLayoutAnimationsOnce();
            }
            ShouldAnimate = ViewModel?.ShouldAnimateFeed ?? false;
            base.OnResume();
        }

        void OnInitialLoad()
        {
            // When there are no events, the list stays where it is and no animation starts.
            if (ViewModel.HasEvents.Value)
            {
                ScrollToToday(this, null);
                // Animates from 1 to 0 over LoadCompleteAnimationDuration. Each frame goes to
                // Animate_Load_Update, which CleanUp detaches.
                animator = ValueAnimator.OfFloat(1f, 0f);
                if (animator == null)
                    return;
                animator.SetDuration(LoadCompleteAnimationDuration);
                animator.Update += Animate_Load_Update;
                animator.Start();
            }
        }

        void RegisterScrollHandlers()
        {
            // Two subscriptions: every scroll updates the today buttons at once, while the sampled
            // stream below sends the latest scroll event to CheckLoadMorePages at most once every
            // quarter second. The subscription is kept in scrolledSub so CleanUp can dispose it.
            listView.Scroll += CheckForTodayVisiblity;
            scrolledSub = Observable.FromEventPattern<AbsListView.ScrollEventArgs>
                (
                    h => listView.Scroll += h,
                    h => listView.Scroll -= h
                ).Sample(TimeSpan.FromSeconds(0.25)).SubscribeAsync(x => CheckLoadMorePages(x.EventArgs));
        }
        /// <summary>
        /// Removes a scroll handler and logs a NullReferenceException instead of letting it escape.
        /// </summary>
        void SafelyUnassignListViewScrollEventHandler(EventHandler<AbsListView.ScrollEventArgs> h)
        {
            try
            {
                listView.Scroll -= h;
            }
            catch (NullReferenceException e)
            {
                Log.Error(nameof(Navigation),
                            "Null Reference Exception occurred during unassignment of listView's scroll event handler",
                            e);
            }
        }
        /// <summary>
        /// Compares today's row with the visible range. If the row is below the range, the down
        /// button fades in. If it is above, the up button fades in. If it is inside, both fade out.
        /// When one button fades in, the other keeps its current alpha.
        /// </summary>
        void CheckForTodayVisiblity(object sender, EventArgs e)
        {
            var firstVisiblePosition = listView.FirstVisiblePosition;
            var lastVisiblePosition = listView.LastVisiblePosition;

            var flattenedHomeRow = FlattenedHomeRow;
            if (lastVisiblePosition < flattenedHomeRow)
            {
                scrollDown.Animate().SetDuration(ButtonAnimationDuration).Alpha(1).Start();
                return;
            }
            if (firstVisiblePosition > flattenedHomeRow)
            {
                scrollUp.Animate().SetDuration(ButtonAnimationDuration).Alpha(1).Start();
                return;
            }

            scrollUp.Animate().SetDuration(ButtonAnimationDuration).Alpha(0).Start();
            scrollDown.Animate().SetDuration(ButtonAnimationDuration).Alpha(0).Start();
        }
        void ScrollToToday(object sender, EventArgs e)
        {
            // Does nothing after CleanUp or while the view model reports it is not visible.
            if (disposed || !ViewModel.IsVisible)
            {
                return;
            }
            listView.SmoothScrollToPositionFromTop(FlattenedHomeRow, 0);
        }

        /// <summary>
        /// The loadingMore flag lets only one page load run at a time; sampled events that arrive
        /// while a load is running are dropped. With TotalItemCount 100 and LoadBuffer 15, a first
        /// visible item of 10 loads older logs, 90 loads more events, and 50 loads nothing.
        /// </summary>
        async Task CheckLoadMorePages(AbsListView.ScrollEventArgs e)
        {
            if (loadingMore)
                return;

            loadingMore = true;
            if (ViewModel.LoadEventsEnabled.Value)
            {
                if (e.FirstVisibleItem <= LoadBuffer)
                {
                    // Runs the view model's load off the UI thread. If the view model is gone,
                    // loaded is false.
                    var loaded = await Task.Run(async () => ViewModel != null && await ViewModel.LoadNextLogsPage());
                    // Passes the item count from before the load so LoadMoreLogs can measure how
                    // many rows were added.
                    LoadMoreLogs(e.TotalItemCount, loaded);
                }
                else if (e.FirstVisibleItem >= (e.TotalItemCount - LoadBuffer))
                {
                    await Task.Run(ViewModel.LoadNextEventsPage);
                }
            }
            loadingMore = false;
        }
        private void LoadMoreLogs(int currentItemCount, bool loaded)
        {
            if (disposed || !ViewModel.IsVisible)
            {
                return;
            }
            // Records the first visible row and its pixel offset so the view can be restored after
            // rows are added above it.
            var index = listView?.FirstVisiblePosition ?? 0;
            var top = listView?.GetChildAt(0)?.Top ?? 0;
            if (loaded)
            {
                // Rows added by the load. For example, with 100 rows before and 120 after, and
                // index 5, the selection moves to 5 + 20 + 3 = 28 at the same top offset.
                var countDelta = listView.Adapter.Count - currentItemCount;
                // The selection change is posted to the UI thread because this method can be
                // reached after an await.
                RunOnUiThread(() =>
                {
                    listView?.SetSelectionFromTop(index + countDelta + 3, top);
                });
            }
        }
        #endregion
    }
}
