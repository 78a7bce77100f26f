/*
 * Shows and hides in-app notifications on a workout activity, reusing one notification fragment
 * and one slide animator for every notification this presenter handles. ShowNotification and
 * DismissNotification both run on the main thread and coordinate through a dictionary keyed by
 * notification id. A show registers a task that completes when its setup finishes, and a dismiss
 * removes that entry and awaits it before sliding the widget off. The first show builds the
 * fragment, places its view off-screen and registers an animator with the widget manager, while
 * later shows only call ReloadNotification. Subclasses supply the view type, the parent layout,
 * swipe behaviour and hooks for show, dismiss and location changes.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Views;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services.InAppNotifications;
using System.Collections.Concurrent;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Xamarin.Essentials;
using Object = Java.Lang.Object;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public abstract class BaseNotificationPresenter<TViewModel, TPresenterModel, TData> : IDisposable
        where TViewModel : NotificationViewModel<TData> where TPresenterModel : BaseNotificationPresenterModel
        where TData : NotificationData
    {
        private const int DefaultMargin = 8;
        /// <summary>
        /// Holds one entry per id between its show and its dismiss, so a second show of the same id
        /// is skipped and a dismiss with no matching show does nothing.
        /// </summary>
        private readonly ConcurrentDictionary<string, Task> guidsToTasks = new ConcurrentDictionary<string, Task>();
        protected readonly BaseActivity View;
        protected readonly WidgetManager WidgetManager;

        private WidgetLocation _widgetLocation;
        private NotificationWidgetAnimator animator;

        protected abstract string AnimatorDebugMessage { get; }

        protected abstract bool IsSwipeable { get; }

        protected abstract Type ViewType { get; }

        protected abstract ViewGroup GetParentView();

        protected abstract Task ReloadNotification(string guid);

        protected bool IsPhone { get; private set; }

        /// <summary>
        /// True only when the activity is a FragmentActivity and neither it nor its fragment
        /// manager is destroyed; for any other type the null-conditional comparisons make this
        /// false.
        /// </summary>
        private bool IsActive =>
            (View as Activity)?.IsDestroyed == false && (View as FragmentActivity)?.SupportFragmentManager.IsDestroyed == false;

        public BaseFragment<TViewModel> NotificationView { get; private set; }

        public WidgetLocation WidgetLocation
        {
            get => this._widgetLocation;
            // The hook runs only when the value really changes, so assigning the current location
            // again does not fire it.
            set
            {
                if (value != this._widgetLocation)
                {
                    this._widgetLocation = value;
                    this.OnWidgetLocationChange(this._widgetLocation);
                }
            }
        }

        protected int NotificationDismissDistance { get; set; }

        public TPresenterModel Model { get; protected set; }

        /// <summary>
        /// Takes the widget manager from either the tablet or the phone workout view; for any other
        /// activity WidgetManager stays null and IsPhone stays false.
        /// </summary>
        protected BaseNotificationPresenter(BaseActivity workoutView)
        {
            this.View = workoutView;

            if (workoutView as InWorkoutView is {} inWorkoutView)
            {
                this.WidgetManager = inWorkoutView.widgetManager;
                this.IsPhone = false;
            }
            else if (workoutView as PhoneInWorkoutView is { } phoneInWorkoutView)
            {
                this.WidgetManager = phoneInWorkoutView.widgetManager;
                this.IsPhone = true;
            }
        }

        /// <summary>
        /// Unregisters the animator from the widget manager before disposing it, so the manager is
        /// not left holding a disposed animator.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                (this.View as Object)?.Dispose();

                this.Model?.Dispose();
                this.Model = default;

                (this.NotificationView as Object)?.Dispose();
                this.NotificationView = null;

                this.WidgetManager?.Remove(this.animator);
                this.animator?.Dispose();
                this.animator = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnShow(NotificationData notificationData)
        {
        }

        protected virtual void OnDismiss(NotificationData notificationData)
        {
        }

        protected virtual void OnWidgetLocationChange(WidgetLocation widgetLocation)
        {
        }

        /// <summary>
        /// The activity is checked again after the awaited Init because the activity may be
        /// destroyed meanwhile; in that case the fragment and its view model are disposed and
        /// NotificationView is cleared. If ViewType does not derive from BaseFragment of
        /// TViewModel, NotificationView stays null and nothing is built.
        /// </summary>
        private async Task CreateNotificationView(string guid)
        {
            if (this.IsActive)
            {
                this.NotificationView = Activator.CreateInstance(this.ViewType) as BaseFragment<TViewModel>;

                if(this.NotificationView == null) return;

                this.NotificationView.ViewModel = Mvx.IocConstruct<TViewModel>();

                await this.NotificationView.ViewModel.Init(guid);

                if (this.IsActive)
                {
                    var frameLayout = this.CreateNotificationContainer(guid);

                    (this.View as FragmentActivity)?.SupportFragmentManager.BeginTransaction()
                        .Add(frameLayout.Id, this.NotificationView)
                        .Commit();

                    // Waits for fragments that create their views asynchronously, so the caller
                    // can use NotificationView.View right after this returns.
                    if (this.NotificationView is IAsyncViewCreator asyncViewCreator)
                    {
                        await asyncViewCreator.ViewCreated.Task;
                    }
                }
                else
                {
                    this.NotificationView.Dispose();
                    this.NotificationView.ViewModel.Dispose();
                    this.NotificationView = null;
                }
            }
        }

        /// <summary>
        /// Starts the view hidden by shifting it back by the dismiss distance, matching the
        /// animator's off position. For example, a distance of 400 at Left gives TranslationX -400,
        /// and at Top gives TranslationY -400 plus an 8 pixel top margin.
        /// </summary>
        private void SetupViewMarginTranslations(View view)
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);

            layoutParams.MarginStart = DefaultMargin;

            if (this.WidgetLocation == WidgetLocation.Left)
            {
                view.TranslationX = -this.NotificationDismissDistance;
            }
            else if (this.WidgetLocation == WidgetLocation.Top)
            {
                view.TranslationY = -this.NotificationDismissDistance;
                layoutParams.TopMargin = DefaultMargin;
            }

            var parentView = this.GetParentView();

            // The parent is looked up now, but the add is queued on the main thread rather than
            // run inline.
            MainThread.BeginInvokeOnMainThread(() => parentView.AddView(view, layoutParams));
        }

        private void SetupAnimator(string guid)
        {
            // The animator starts Off and keeps the view when it turns off, so later shows can
            // slide the same fragment back on. The debug label joins the subclass message and the
            // id.
            this.animator = new NotificationWidgetAnimator(this.View, this.NotificationView, -this.NotificationDismissDistance, WidgetState.Off, true)
            {
                DestroyViewWhenOff = false,
                Debug = this.AnimatorDebugMessage + " " + guid,
                Location = this.WidgetLocation,
                CanSwipeOn = this.IsSwipeable
            };

            this.WidgetManager.Add(WidgetType.InAppNotification, this.animator);
        }

        private FrameLayout CreateNotificationContainer(string guidId)
        {
            var frameLayout = new FrameLayout(this.View);
            // The container id is the notification id read as an integer; when the id is not
            // numeric, TryParse leaves it at 0.
            _ = int.TryParse(guidId, out var id);
            frameLayout.Id = id;

            return frameLayout;
        }

        protected void ShowNotification(NotificationData notificationData)
        {
            var guid = notificationData.Id;

            // The caller does not wait: the returned task is dropped, so this method returns
            // before the notification appears.
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var showOverlay = new TaskCompletionSource<bool>();

                try
                {
                    // The pending task is registered before any await, so a dismiss that arrives
                    // during creation finds it and waits for it.
                    if (this.guidsToTasks.TryAdd(guid, showOverlay.Task))
                    {
                        if (this.NotificationView == null)
                        {
                            await this.CreateNotificationView(guid);

                            this.SetupViewMarginTranslations(this.NotificationView.View);
                            this.SetupAnimator(guid);
                        }
                        else
                        {
                            await this.ReloadNotification(guid);
                        }

                        this.OnShow(notificationData);
                        if (this.animator != null)
                            await this.animator.MoveTo(WidgetState.On);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Workout",
                        $"Unable to show notification: {e}", e);
                }
                finally
                {
                    // Completed in finally, even when showing fails, so a waiting dismiss is never
                    // blocked forever.
                    showOverlay.SetResult(true);
                }
            });
        }

        protected void DismissNotification(NotificationData notificationData)
        {
            var guid = notificationData.Id;

            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var dismissOverlay = new TaskCompletionSource<bool>();

                try
                {
                    // Removing the entry lets the same id be shown again later.
                    if (this.guidsToTasks.TryRemove(guid, out var task))
                    {
                        // Waiting for the show to finish keeps the slide-out from running before
                        // the slide-in.
                        await task;
                        this.OnDismiss(notificationData);
                        this.animator?.MoveTo(WidgetState.Off);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Workout",
                        $"Unable to dismiss notification: {e}", e);
                }
                finally
                {
                    dismissOverlay.SetResult(true);
                }
            });
        }
    }
}
