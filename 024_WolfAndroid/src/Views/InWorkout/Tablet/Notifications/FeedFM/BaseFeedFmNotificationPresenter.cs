/*
 * Shows and dismisses FeedFM audio-track notifications as animated widgets on either the tablet or
 * the phone workout activity. The presenter model calls ShowFeedFmNotification and
 * DismissFeedFmNotification with a guid. Showing runs on the UI thread: it builds a
 * FeedFmNotificationView fragment in a new container, lets the subclass place the view through
 * SetupViewMarginTranslations, then registers a NotificationWidgetAnimator with the widget
 * manager. guidsToTasks records each show attempt, so a dismiss for the same guid waits for it
 * before removing the animator held in guidsToAnimators and moving the widget off. parentView,
 * notificationOffscreenPosition and notificationScreenArea are read during a show, so subclasses
 * set them in their constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using AndroidX.Fragment.App;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications.FeedFM
{
    public abstract class BaseFeedFmNotificationPresenter : IDisposable
    {
        /// <summary>
        /// Read and written only inside RunOnUiThread callbacks; the task map below is also
        /// accessed from a Task.Run thread-pool task.
        /// </summary>
        Dictionary<string, IWidgetAnimator> guidsToAnimators = new Dictionary<string, IWidgetAnimator>();
        /// <summary>
        /// Per guid, a task that completes when that guid's show attempt has ended, whether or not
        /// a view was created; the first dismiss for the guid removes the entry.
        /// </summary>
        ConcurrentDictionary<string, Task> guidsToTasks = new ConcurrentDictionary<string, Task>();

        private InWorkoutView inWorkoutView;
        private PhoneInWorkoutView phoneInWorkoutView;

        public FeedFmNotificationsPresenterModel Model { get; private set; }

        protected WidgetManager widgetManager;
        protected global::Android.Views.ViewGroup parentView;

        protected readonly int defaultMargin = 8;
        protected int notificationOffscreenPosition;
        protected WidgetLocation notificationScreenArea;

        /// <summary>
        /// At most one of the two activity fields is set; for any other activity type both stay
        /// null, widgetManager is left unset, and every later show or dismiss only logs an error.
        /// </summary>
        protected BaseFeedFmNotificationPresenter(BaseActivity workoutView)
        {
            if (workoutView is InWorkoutView inWorkoutView)
            {
                this.inWorkoutView = inWorkoutView;
                this.widgetManager = inWorkoutView.widgetManager;
            }
            else if (workoutView is PhoneInWorkoutView phoneInWorkoutView)
            {
                this.phoneInWorkoutView = phoneInWorkoutView;
                this.widgetManager = phoneInWorkoutView.widgetManager;
            }

            // The model invokes the two private handlers with a guid to drive showing and
            // dismissing.
            Model = new FeedFmNotificationsPresenterModel(Mvx.Resolve<Shire.Core.Services.InAppNotifications.IInAppNotificationService>())
            {
                OnShowFeedFmNotification = ShowFeedFmNotification,
                OnDismissFeedFmNotification = DismissFeedFmNotification
            };
        }

        /// <summary>
        /// With both activity references cleared, later show and dismiss callbacks log an error and
        /// return.
        /// </summary>
        public virtual void Dispose()
        {
            inWorkoutView = null;
            phoneInWorkoutView = null;
            Model?.Dispose();
            Model = null;
        }

        /// <summary>
        /// False when no activity is set or when the activity or its fragment manager is destroyed;
        /// it is checked again after the awaited view-model Init because the activity can be torn
        /// down during that await.
        /// </summary>
        private bool IsWorkoutViewActive()
        {
            if (inWorkoutView != null)
                return !inWorkoutView.IsDestroyed && !inWorkoutView.FragmentManager.IsDestroyed;
            else if (phoneInWorkoutView != null)
                return !phoneInWorkoutView.IsDestroyed && !phoneInWorkoutView.FragmentManager.IsDestroyed;

            return false;
        }

        private void ShowFeedFmNotification(string guidId)
        {
            if (inWorkoutView != null)
                ShowNotificationOnUIThread(inWorkoutView, guidId);
            else
                ShowNotificationOnUIThread(phoneInWorkoutView, guidId);
        }

        protected void DismissFeedFmNotification(string guid)
        {
            if (inWorkoutView != null)
                DismissNotificationFromUIThread(inWorkoutView, guid);
            else
                DismissNotificationFromUIThread(phoneInWorkoutView, guid);
        }

        private async Task<FeedFmNotificationView> CreateFeedFmNotificationView(string guidId)
        {
            if (!IsWorkoutViewActive())
                return null;

            var feedFmNotificationView = Activator.CreateInstance(typeof(FeedFmNotificationView)) as FeedFmNotificationView;
            if (feedFmNotificationView == null)
                return null;

            feedFmNotificationView.ViewModel = Mvx.IocConstruct<FeedFmNotificationViewModel>();
            await feedFmNotificationView.ViewModel.Init(guidId);

            if (!IsWorkoutViewActive())
            {
                // The fragment has not been added to any manager yet, so it is released here
                // together with its view model.
                feedFmNotificationView.Dispose();
                feedFmNotificationView.ViewModel.Dispose();
                return null;
            }

            // The container's Id comes from the guid, and the fragment is added under that id.
            var container = CreateNotificationContainer(guidId);
            if (inWorkoutView != null)
                ((AndroidX.Fragment.App.FragmentActivity)inWorkoutView).SupportFragmentManager.BeginTransaction()
                    .Add(container.Id, feedFmNotificationView).Commit();
            else
                ((AndroidX.Fragment.App.FragmentActivity)phoneInWorkoutView).SupportFragmentManager.BeginTransaction()
                    .Add(container.Id, feedFmNotificationView).Commit();

            // Fragment transactions commit asynchronously, so this waits for the fragment's
            // OnViewCreated to find its widgets and apply bindings before the caller uses its
            // View.
            await feedFmNotificationView.WaitOnViewCreated.Task;

            return feedFmNotificationView;
        }

        private void SetupFeedFmAnimator(FeedFmNotificationView feedFmNotificationView, string guidId)
        {
            NotificationWidgetAnimator widgetAnimator;
            if (inWorkoutView != null)
                widgetAnimator = new NotificationWidgetAnimator((Wolf.Android.Views.BaseActivity)inWorkoutView,
                                                                          feedFmNotificationView,
                                                                          notificationOffscreenPosition,
                                                                          WidgetState.down, true);
            else
                widgetAnimator = new NotificationWidgetAnimator((Wolf.Android.Views.BaseActivity)phoneInWorkoutView,
                                                                          feedFmNotificationView,
                                                                          notificationOffscreenPosition,
                                                                          WidgetState.down, true);

            widgetAnimator.DestroyViewWhenOff = true;
            widgetAnimator.Debug = $"Audio Track Changed Notification {guidId}";
            widgetAnimator.Location = notificationScreenArea;
            widgetAnimator.CanSwipeOn = false; //Disable swiping for the notification

            //Dont stack animators - there are no other animators in the same stack
            widgetManager.Add(WidgetType.Notification, widgetAnimator);
            // Stored before MoveTo so a later dismiss for this guid can find and remove it.
            guidsToAnimators[guidId] = widgetAnimator;

            widgetAnimator.MoveTo(WidgetState.on);
        }

        protected virtual void OnShowFeedFmNotification(string guidId)
        {
        }

        /// <summary>
        /// Restores the left-side widget only once the model reports no audio notification still
        /// running.
        /// </summary>
        protected virtual void OnDismissNotification()
        {
            if (Model != null && !Model.AudioNotificationRunning())
                widgetManager.RestoreLeftSideWidget();
        }

        private global::Android.Widget.FrameLayout CreateNotificationContainer(string guidId)
        {
            var container = inWorkoutView != null ? new global::Android.Widget.FrameLayout(inWorkoutView) : new global::Android.Widget.FrameLayout(phoneInWorkoutView);
            // A guid that is not an integer leaves id at 0, so every such container gets Id 0.
            int.TryParse(guidId, out int id);
            container.Id = id;
            return container;
        }

        private void ShowNotificationOnUIThread(Wolf.Android.Views.BaseActivity view, string guidId)
        {
            if (view == null)
            {
                global::Android.Util.Log.Error("Workout", "Unable to show feed fm notification on null view");
                return;
            }

            view.RunOnUiThread(async () =>
            {
                // Completed in finally, so the task stored for this guid finishes even when
                // creation throws or returns null, and a waiting dismiss always resumes.
                var tcs = new TaskCompletionSource<bool>();
                try
                {
                    // A guid that is still showing, or shown and not yet dismissed, makes TryAdd
                    // fail, so a repeated show for it does nothing.
                    if (guidsToTasks.TryAdd(guidId, tcs.Task))
                    {
                        var feedFmNotificationView = await CreateFeedFmNotificationView(guidId);

                        if (feedFmNotificationView != null)
                        {
                            // Order: subclass hook, placement of the view in parentView by the
                            // subclass, then animator registration and the move on screen.
                            OnShowFeedFmNotification(guidId);
                            SetupViewMarginTranslations(feedFmNotificationView.View);
                            SetupFeedFmAnimator(feedFmNotificationView, guidId);
                        }
                    }
                }
                catch (Exception e)
                {
                    global::Android.Util.Log.Error("Workout", $"Unable to show feed fm notification: {e}", e);
                }
                finally
                {
                    tcs.SetResult(true);
                }
            });
        }

        protected abstract void SetupViewMarginTranslations(global::Android.Views.View view);

        private void DismissNotificationFromUIThread(Wolf.Android.Views.BaseActivity view, string guidId)
        {
            if (view == null)
            {
                global::Android.Util.Log.Error("Workout", "Unable to dismiss feed fm notification from null view");
                return;
            }

            // Runs on a thread-pool task so that awaiting the pending show does not hold up the
            // caller; the widget changes go back to the UI thread.
            Task.Run(async () =>
            {
                // Removing first means a second dismiss for the same guid only logs; a dismiss
                // arriving before any show also just logs, and a show started afterwards is not
                // dismissed by it.
                if (guidsToTasks.TryRemove(guidId, out Task task))
                {
                    await task;
                    view.RunOnUiThread(() =>
                    {
                        // No animator means the show ended without a view (inactive activity,
                        // duplicate guid or exception), so nothing is removed or animated.
                        if (guidsToAnimators.TryGetValue(guidId, out IWidgetAnimator widgetAnimator))
                        {
                            OnDismissNotification();
                            widgetManager.Remove(widgetAnimator);
                            guidsToAnimators.Remove(guidId);
                            widgetAnimator.MoveTo(WidgetState.off);
                        }
                    });
                }
                else
                {
                    global::Android.Util.Log.Error("Workout", $"Notification does not exist yet to dismiss. {guidId}");
                }
            });
        }
    }
}
