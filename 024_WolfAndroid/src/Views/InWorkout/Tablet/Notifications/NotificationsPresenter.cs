/*
 * Base class for the tablet in-workout coaching notification presenters. It owns a
 * NotificationsPresenterModel whose show and dismiss callbacks drive a single
 * CoachingNotificationView fragment and a NotificationWidgetAnimator registered with the view's
 * WidgetManager. Subclasses set the parent container, offscreen position and screen area, and
 * place the view in SetupViewMarginTranslations, with optional hooks for show and dismiss. The
 * first show creates and places the fragment and slides it on, while later shows reload the
 * existing view. guidsToTasks orders the work: each show stores a task under its guid, and each
 * dismiss waits on that task and stores its own under a fixed key that a later reloading show
 * waits on.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services.InAppNotifications;
using Wolf.Core.Media;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public abstract class NotificationsPresenter : IDisposable
    {
        private InWorkoutView inWorkoutView;
        public NotificationsPresenterModel Model { get; private set; }
        /// <summary>
        /// The fixed key under which a pending dismiss task is stored.
        /// </summary>
        private const string previousNotificationGuid = "previousNotification";
        protected WidgetManager widgetManager;
        /// <summary>
        /// Maps a shown guid to a task that completes when its show finishes, plus the fixed-key
        /// entry for a pending dismiss.
        /// </summary>
        private ConcurrentDictionary<string, Task> guidsToTasks = new ConcurrentDictionary<string, Task>();
        public CoachingNotificationView CoachingNotificationView { get; set; }
        protected ViewGroup parentView;
        protected readonly int defaultMargin = 8;
        protected int notificationOffscreenPosition;
        protected WidgetLocation notificationScreenArea;
        protected NotificationWidgetAnimator notificationWidgetAnimator;

        protected NotificationsPresenter(InWorkoutView inWorkoutView)
        {
            this.inWorkoutView = inWorkoutView;
            widgetManager = inWorkoutView.widgetManager;
            // The model's callbacks route show and dismiss events into this presenter.
            Model = new NotificationsPresenterModel(Mvx.Resolve<IInAppNotificationService>(), null)
            {
                OnShowCoachNotification = ShowCoachNotification,
                OnDismissCoachNotification = DismissNotification,
                OnShowFeedFmNotification = ShowFeedFmNotification,
                OnDismissFeedFmNotification = DismissFeedFmNotification
            };
        }

        /// <summary>
        /// Returns without creating anything if the activity is gone or a view already exists. The
        /// activity is checked again after the awaited Init and the fragment commit, and the
        /// fragment is disposed if the activity went away meanwhile. Waiting on ViewCreated before
        /// returning lets the caller read CoachingNotificationView.View right after this call.
        /// </summary>
        private async Task CreateCoachingNotificationView(string guidId)
        {
            if (!IsInWorkoutViewActive())
            {
                return;
            }

            if (this.CoachingNotificationView == null)
            {
                this.CoachingNotificationView = Activator.CreateInstance(typeof(CoachingNotificationView)) as CoachingNotificationView;
                if (this.CoachingNotificationView != null)
                {
                    this.CoachingNotificationView.ViewModel = Mvx.IocConstruct<CoachingNotificationViewModel>();
                    await this.CoachingNotificationView.Init(guidId);
                    var container = CreateNotificationContainer(guidId);
                    inWorkoutView.SupportFragmentManager.BeginTransaction()
                                 .Add(container.Id, this.CoachingNotificationView)
                                 .Commit();

                    if (!IsInWorkoutViewActive())
                    {
                        this.CoachingNotificationView.Dispose();
                        this.CoachingNotificationView.ViewModelDispose();
                        return;
                    }

                    await this.CoachingNotificationView.ViewCreated.Task;
                }
            }
        }

        private async Task ReloadNotification(string guid)
        {
            // Data is reloaded first because IsSystemNotification is read afterwards to choose the
            // avatar.
            await this.CoachingNotificationView.ReloadNotificationData(guid);
            var isSystemNotification = this.CoachingNotificationView.IsSystemNotification;
            await this.CoachingNotificationView.SetTrainingAvatar(isSystemNotification);
        }

        private bool IsInWorkoutViewActive()
        {
            return inWorkoutView != null && !inWorkoutView.IsDestroyed && !inWorkoutView.FragmentManager.IsDestroyed;
        }

        private void SetupAnimator(string guidId)
        {
            // The animator is built once and registered with the widget manager, so later calls
            // reuse it and its Debug label keeps the first guid.
            if (notificationWidgetAnimator == null)
            {
                notificationWidgetAnimator = new NotificationWidgetAnimator(inWorkoutView, this.CoachingNotificationView, notificationOffscreenPosition, WidgetState.Off, true)
                {
                    DestroyViewWhenOff = false,
                    Debug = "Coach Notification " + guidId,
                    Location = notificationScreenArea
                };
                widgetManager.Add(WidgetType.CoachingNotification, notificationWidgetAnimator);
            }
        }

        private Task MoveWidgetToOn()
        {
            return notificationWidgetAnimator.MoveTo(WidgetState.On);
        }

        /// <summary>
        /// All work is posted to the UI thread. The completion source is resolved in finally, so a
        /// dismiss waiting on this guid proceeds even if showing fails.
        /// </summary>
        private void ShowCoachNotification(string guidId)
        {
            inWorkoutView?.RunOnUiThread(async () =>
            {
                var tcs = new TaskCompletionSource<bool>();
                try
                {
                    // The creation path runs only for a guid not already in the map and only while
                    // no view exists. A duplicate guid, or any show after the first, takes the
                    // reload path instead.
                    if (guidsToTasks.TryAdd(guidId, tcs.Task) && this.CoachingNotificationView == null)
                    {
                        await CreateCoachingNotificationView(guidId);
                        OnShowCoachNotification(guidId);
                        SetupViewMarginTranslations(this.CoachingNotificationView.View);
                        SetupAnimator(guidId);
                        await MoveWidgetToOn();
                    }
                    else
                    {
                        // Waits for a pending dismiss to finish sliding off before the view is
                        // reloaded and slid back on.
                        if (guidsToTasks.TryRemove(previousNotificationGuid, out Task t))
                        {
                            await t;
                        }
                        await ReloadNotification(guidId);
                        OnShowCoachNotification(guidId);
                        await MoveWidgetToOn();
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Workout", $"Unable to show coaching notification: {e}", e);
                }
                finally
                {
                    tcs.SetResult(true);
                }
            });
        }

        protected virtual void OnShowCoachNotification(string guidId) { }

        /// <summary>
        /// Registers its own completion under the fixed key, takes the task stored for the guid,
        /// and waits for that show to finish. It then runs the subclass hook and slides the widget
        /// off if it is on.
        /// </summary>
        protected void DismissNotification(string guid)
        {
            inWorkoutView?.RunOnUiThread(async () =>
            {
                var dismissCompletionSource = new TaskCompletionSource<bool>();
                try
                {
                    // Only one dismiss task can sit under the fixed key, and only a later
                    // reloading show removes it; until then any further dismiss logs and returns
                    // here.
                    if (!guidsToTasks.TryAdd(previousNotificationGuid, dismissCompletionSource.Task))
                    {
                        Log.Error("Workout", "Notification could not be added. " + guid);
                        return;
                    }

                    // A guid that was never shown, or was already dismissed, has no entry, so
                    // nothing is dismissed.
                    if (!guidsToTasks.TryRemove(guid, out Task t))
                    {
                        Log.Error("Workout", "Notification does not exist yet to dismiss. " + guid);
                        return;
                    }

                    if (t == null)
                    {
                        Log.Error("Workout", "Notification task is null. " + guid);
                        return;
                    }

                    // Waiting for the show to complete keeps the slide-off from starting before
                    // the slide-on has finished.
                    await t;
                    if (inWorkoutView == null)
                    {
                        Log.Error("Workout", $"NotificationPresenter {nameof(inWorkoutView)} is null");
                        return;
                    }
                    OnDismissNotification();

                    if (notificationWidgetAnimator == null)
                    {
                        Log.Error("Workout", $"{nameof(NotificationWidgetAnimator)} is null");
                        return;
                    }

                    // The widget is moved off only when it is currently on.
                    if (notificationWidgetAnimator.State == WidgetState.On)
                    {
                        await notificationWidgetAnimator.MoveTo(WidgetState.Off);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Workout", $"Unable to dismiss coaching notification: {e}", e);
                }
                finally
                {
                    dismissCompletionSource.SetResult(true);
                }
            });
        }

        protected virtual void OnDismissNotification() { }

        private FrameLayout CreateNotificationContainer(string guidId)
        {
            // A non-numeric guid leaves the id at 0: "42" gives 42, while "abc" gives 0.
            var container = new FrameLayout(inWorkoutView);
            int.TryParse(guidId, out int id);
            container.Id = id;
            return container;
        }

        private void ShowFeedFmNotification(string obj) { }
        private void DismissFeedFmNotification(string obj) { }

        protected abstract void SetupViewMarginTranslations(global::Android.Views.View view);

        /// <summary>
        /// Clearing inWorkoutView first makes queued show and dismiss callbacks find it null and do
        /// nothing further.
        /// </summary>
        public virtual void Dispose()
        {
            inWorkoutView = null;

            Model?.Dispose();
            Model = null;
            this.CoachingNotificationView?.Dispose();
            this.CoachingNotificationView = null;

            // The animator is removed from the widget manager before it is disposed.
            widgetManager?.Remove(notificationWidgetAnimator);
            notificationWidgetAnimator?.Dispose();
            notificationWidgetAnimator = null;
        }
    }
}
