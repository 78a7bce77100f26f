using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using AndroidX.Fragment.App;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Android.ShireMvx;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Wolf.Android.Util;

namespace Wolf.Android.Views.InWorkout
{
    public class LeaderboardWidgetAnimator : WidgetAnimator
    {
        /// <summary>
        /// Creates a position with knowledge of its offscreen position
        /// </summary>
        /// <param name="view">the view to apply the transform too</param>
        /// <param name="offscreenPosition">where to place the view offscreen (in valid layout param values, note; sign changes for different axis directions</param>
        public LeaderboardWidgetAnimator(Activity activity, View view, int offscreenPosition, WidgetState state, bool animateFadeOut = false)
            : base(activity, view, offscreenPosition, state, animateFadeOut)
        {
        }

        public override bool IsTouchSuppressed(PointF point)
        {
            bool withinRect = false;
            if (ViewContains(point))
            {
                var screenpos = point.Y;
                var screenposx = point.X;
                int[] location = new int[2];
                view.GetLocationOnScreen(location);
                if (location[0] <= screenposx && location[0] + view.Width >= screenposx)
                {
                    // Only the bottom quarter of the view, inside its width, counts as suppressed.
                    if (location[1] + view.Height * 3 / 4 <= screenpos && location[1] + view.Height >= screenpos)
                    {
                        withinRect = true;
                    }
                }
            }
            return withinRect;
        }
    }

    public class NotificationContainerWidgetAnimator : WidgetAnimator
    {
        /// <summary>
        /// Always reports visible, so UpdateViewVisible never hides this container whatever its
        /// state.
        /// </summary>
        public override bool Visible { get { return true; } }

        /// <summary>
        /// Creates a position with knowledge of its offscreen position
        /// </summary>
        /// <param name="view">the view to apply the transform too</param>
        /// <param name="offscreenPosition">where to place the view offscreen (in valid layout param values, note; sign changes for different axis directions</param>
        public NotificationContainerWidgetAnimator(Activity activity, View view, int offscreenPosition, WidgetState state, bool animateFadeOut = false)
            : base(activity, view, offscreenPosition, state, animateFadeOut)
        {
        }
    }

    public class NotificationWidgetAnimator : WidgetAnimator
    {
        /// <summary>
        /// Creates a position with knowledge of its offscreen position
        /// </summary>
        /// <param name="view">the view to apply the transform too</param>
        /// <param name="offscreenPosition">where to place the view offscreen (in valid layout param values, note; sign changes for different axis directions</param>
        public NotificationWidgetAnimator(Activity activity, View view, int offscreenPosition, WidgetState state, bool animateFadeOut = false)
            : base(activity, view, offscreenPosition, state, animateFadeOut)
        {
        }

        public NotificationWidgetAnimator(Activity activity, ShireFragment fragment, int offscreenPosition, WidgetState state, bool animateFadeOut = false)
            : base(activity, fragment, offscreenPosition, state, animateFadeOut)
        {
        }
    }

   /// <summary>
   /// Provides general functionality for animating a widget around the in workout screen
   /// </summary>
    public class WidgetAnimator : IWidgetAnimator, IDisposable
    {
        private const int BasicAnimationDuration = 200;
        private const int RubberBandEffectConst = 3;

        private readonly Activity activity;
        protected ShireFragment fragment;
        private AndroidX.Fragment.App.FragmentManager fragmentManager;
        protected readonly View view;
        private readonly int offscreenPosition;
        private readonly bool animateFadeOut;

        private Subject<bool> _onVisible = new Subject<bool>();
        private Subject<IWidgetAnimator> _willMove = new Subject<IWidgetAnimator>();
        private Subject<IWidgetAnimator> _onMoved = new Subject<IWidgetAnimator>();
        private readonly IWolfAnalytics analytics;
        private readonly IWorkoutSettings workoutSettings;
        private CancellationTokenSource animationCts;
        private bool destroyed;
        private int moveVersion;

        private WidgetState _state;
        public WidgetState State
        {
            get => this._state;
            private set
            {
                // Any stable state other than ON hides the view, and setting a state clears the
                // in-progress target.
                this._state = value;
                if (_state == WidgetState.ON)
                    this.Visible = true;
                else
                    this.Visible = false;
                this.AnimationInProgressToState = WidgetState.IDLE;
            }
        }
        public WidgetLocation Location { get; set; }
        public string Debug { get; set; }
        public bool _Visible;


        public IObservable<bool> OnVisible => this._onVisible;
        public IObservable<IWidgetAnimator> WillMove => this._willMove;
        public IObservable<IWidgetAnimator> OnMoved => this._onMoved;
        public virtual bool Visible { get => this._Visible;
            set
            {
                // OnVisible fires only on a real change, but the view visibility is pushed to the
                // UI thread every time.
                if (value != this._Visible)
                {
                    this._Visible = value;
                    this._onVisible.OnNext(value);
                }
                this.UpdateViewVisible();
            }
        }
        
        public WidgetState AnimationInProgressToState { get; private set; }
        public bool DestroyViewWhenOff { get; set; }
        public Action OnDestroyAction { private get; set; }
        public bool UnloadViewWhenOff { get; set; }
        public Action OnUnloadAction { private get; set; }
        public bool CreateViewWhenOn { get; set; }
        public Action OnCreateAction { private get; set; }
        public bool CanSwipeOn { get; set; } = true;
        public bool GesturesEnabled { get; set; } = true;

        /// <summary>
        /// Creates a position with knowledge of its offscreen position
        /// </summary>
        /// <param name="view">the view to apply the transform too</param>
        /// <param name="offscreenPosition">where to place the view offscreen (in valid layout param values, note; sign changes for different axis directions</param>
        public WidgetAnimator(Activity activity, View view, int offscreenPosition, WidgetState state, bool animateFadeOut = false)
        {
            this.activity = activity;
            this.view = view;
            this.offscreenPosition = offscreenPosition;
            this.animateFadeOut = animateFadeOut;
            // Goes through the setter, so the Visible flag and in-progress state match the first
            // state from the start.
            this.State = state;

            if (Mvx.TryResolve(out IWorkoutSettings ws))
                this.workoutSettings = ws;

            if (Mvx.TryResolve(out IWolfAnalytics analytics))
                this.analytics = analytics;

            // Activity must be non-null; UpdateViewVisible calls RunOnUiThread on it.
            UpdateViewVisible();
        }

        public WidgetAnimator(Activity activity, ShireFragment fragment, int offscreenPosition, WidgetState state, bool animateFadeOut = false)
        {
            this.activity = activity;
            this.fragment = fragment;
            // FragmentManager is captured now so Destroy can still remove the fragment later.
            this.fragmentManager = fragment.FragmentManager;
            this.view = fragment.View;
            this.offscreenPosition = offscreenPosition;
            this.animateFadeOut = animateFadeOut;
            this.State = state;

            if (Mvx.TryResolve(out IWorkoutSettings ws))
                this.workoutSettings = ws;

            if (Mvx.TryResolve(out IWolfAnalytics analytics))
                this.analytics = analytics;

            UpdateViewVisible();
        }

        /// <summary>
        /// Move (animated) to a new position (on, off)
        /// </summary>
        public Task MoveTo(WidgetState pos)
        {
            return MoveTo(pos, true);
        }

        /// <summary>
        /// Drag (not animated) in the direction of the axis, up/right or down/left based on size, offset from the off position
        /// </summary>
        public void DragTo(float offset)
        {
            int translation;
            // From ON the drag moves out from 0; from off it moves in from the offscreen position.
            // The sign depends on the side the widget sits on.
            if (State == WidgetState.ON)
            {
                if (Location == WidgetLocation.LEFT || Location == WidgetLocation.TOP)
                {
                    translation = -(int)offset;
                }
                else
                {
                    translation = (int)offset;
                }
            }
            else
            {
                if (Location == WidgetLocation.LEFT || Location == WidgetLocation.TOP)
                {
                    translation = offscreenPosition + (int)offset;
                }
                else
                {
                    translation = offscreenPosition - (int)offset;
                }
            }

            // Goes through the rubber band so overdrag toward the inside is damped or blocked.
            this.TranslateTo(RubberBandEffect(translation));
        }

        /// <summary>
        /// Cancels the current movement, and reverts to the last stable state
        /// </summary>
        public Task CancelMove()
        {
            return this.MoveTo(this.State, true);
        }

        /// <summary>
        /// Completes the current movement and goes into a new stable state, off->on or on->off
        /// </summary>
        public Task CompleteMove()
        {
            // Every state other than ON counts as off here, so completing always toggles.
            var newStableState = this.State == WidgetState.ON ? WidgetState.OFF : WidgetState.ON;

            if (newStableState == WidgetState.OFF)
            {
                // Destroy wins over unload when both flags are set.
                if (this.DestroyViewWhenOff)
                    newStableState = WidgetState.DESTROYED;
                else if (this.UnloadViewWhenOff) // we cant Unload and Destroy for obvs reasons. Destroy would be most aggressive, so prefer that and do it first
                    newStableState = WidgetState.UNLOADED;
            }

            // Throws if analytics or workout settings were not resolved in the constructor.
            analytics.InWorkoutWidgetInteraction(this.workoutSettings.WorkoutContainer.Workout, "Swipe", newStableState == WidgetState.ON, this.Debug);

            return MoveTo(newStableState, true);
        }

        /// <summary>
        /// Moves from one state (on?/off?) to the other
        /// </summary>
        private async Task MoveTo(WidgetState stateTo, bool animated)
        {
            try
            {
                var version = ++this.moveVersion;
                this.AnimationInProgressToState = stateTo;
                this._willMove.OnNext(this);
                // Every target but ON goes to the offscreen position, including DESTROYED and
                // UNLOADED.
                int toPosition = stateTo == WidgetState.ON ? 0 : offscreenPosition;
                if (animated) // on and off are both dependant on offfset
                {
                    await this.AnimateTo(toPosition, WidgetAnimator.BasicAnimationDuration, stateTo);
                }
                else
                {
                    this.TranslateTo(toPosition);
                }

                
                // A destroy during the await must not change state or raise events on a torn-down
                // animator, and a move superseded by a later one must not apply its target.
                if (destroyed || version != this.moveVersion)
                {
                    return;
                }

                WidgetState originState = this.State;
                this.State = stateTo;

                // Creation runs only when arriving at ON from an actual off state, not when
                // re-settling at ON.
                if(this.State == WidgetState.ON && this.CreateViewWhenOn && originState != WidgetState.ON && originState != WidgetState.MOVING_TO_ON)
                {
                    this.OnCreateAction?.Invoke();
                }

                if (stateTo == WidgetState.DESTROYED)
                { // only a stable off can destroy
                    this.Destroy();
                }

                if (stateTo == WidgetState.UNLOADED)
                { // only a stable off can destroy
                    this.OnUnloadAction?.Invoke();
                }
                this._onMoved.OnNext(this);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private async Task AnimateTo(int translation, int durationMS, WidgetState stateTo)
        {
            TaskCompletionSource<bool> uiTcs;
            try
            {
                uiTcs = new TaskCompletionSource<bool>();
                this.Visible = true;
                // A new move cancels the previous animation; the cancelled task resolves through
                // the catch in the UI lambda.
                this.animationCts?.Cancel();
                this.animationCts = new CancellationTokenSource();

                if (view == null)
                {
                    Log.Error("Workout", "Notification view is null");
                    return;
                }

                // When the activity is null the lambda never runs and uiTcs is never completed, so
                // this await would not return.
                activity?.RunOnUiThread(async () =>
                {
                    try
                    {
                        if (this.Location == WidgetLocation.LEFT || this.Location == WidgetLocation.RIGHT)
                        {
                            await this.AnimateLeftRightWidget(translation, durationMS);
                        }
                        else
                        {
                            await this.AnimateTopBottomWidget(translation, durationMS, stateTo);
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    finally
                    {
                        // Always completes the wait, even after cancel or dispose, so MoveTo never hangs; a
                        // move cancelled by a later one then returns without applying its state.
                        uiTcs.SetResult(true);  
                    }
                });

                await uiTcs.Task;
            }
            catch (OperationCanceledException)
            {
                //new animation was started, we canceled a previous animation. Hard set the translation so its good
                this.TranslateTo(translation); 
            }
        }

        private async Task AnimateLeftRightWidget(int translation, int durationMS)
        {
            await this.view
                .Animate()
                .TranslationX(translation)
                .SetDuration(durationMS)
                .SetInterpolator(new global::Android.Views.Animations.AccelerateDecelerateInterpolator())
                .StartWithDisposal(this.animationCts.Token);
        }
        private async Task AnimateTopBottomWidget(int translation, int durationMS, WidgetState stateTo)
        {
            var fadeAlpha = 1f;

            // Only an OFF target fades; DESTROYED and UNLOADED keep full alpha.
            if (this.animateFadeOut && stateTo == WidgetState.OFF)
                fadeAlpha = 0f;

            await this.view
                .Animate()
                .Alpha(fadeAlpha)
                .TranslationY(translation)
                .SetDuration(durationMS)
                .SetInterpolator(new global::Android.Views.Animations.AccelerateDecelerateInterpolator())
                .StartWithDisposal(this.animationCts.Token);
        }

        private void TranslateTo(int translation)
        {
            // A drag or jump cancels any animation still running before the instant move.
            this.animationCts?.Cancel();
            this.activity.RunOnUiThread(() =>
            {
                // The view has to be visible for drags and instant moves, including those toward
                // off; the State setter hides it again afterwards.
                this.Visible = true;
                try
                {
                    if (this.Location == WidgetLocation.LEFT || this.Location == WidgetLocation.RIGHT)
                    {
                        // A zero-duration animation that is never started is left to begin on its
                        // own.
                        this.view.Animate().TranslationX(translation).SetDuration(0);
                    }
                    else
                    {
                        this.view.Animate().TranslationY(translation).SetDuration(0);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                
            });

        }

        public bool ViewContains(PointF point)
        {
            bool withinRect = false;
            try
            {   
                int[] location = new int[2];
                this.view.GetLocationOnScreen(location);

                int viewWidth = this.view.Width;
                int viewHeight = this.view.Height;

                withinRect = point.X >= location[0] && point.X <= location[0] + viewWidth &&
                             point.Y >= location[1] && point.Y <= location[1] + viewHeight;
            }
            catch(ObjectDisposedException)
            {
                Log.Debug("Workout", "View was disposed before checking for a touch, returning false from ViewContains");
            }

            return withinRect;
        }

        public virtual bool IsTouchSuppressed(PointF point)
        {
            return false;
        }

        private int RubberBandEffect(int offset)
        {
            // Dragging past the on position toward the inside is cut to a third for side widgets;
            // for example, 90px of overdrag gives 30.
            if (this.Location == WidgetLocation.LEFT && offset > 0 ||
                this.Location == WidgetLocation.RIGHT && offset < 0)
            {
                offset = offset / WidgetAnimator.RubberBandEffectConst;
            }
            else if (this.Location == WidgetLocation.TOP && offset > 0 ||
                      this.Location == WidgetLocation.BOTTOM && offset < 0)
            {
                // Top and bottom widgets cannot be dragged past their on position at all.
                offset = 0;
            }
            return offset;
        }

        private void UpdateViewVisible()
        {
            this.activity.RunOnUiThread(() => {
                try
                {
                    if(this.Visible)
                        this.view.Visibility = ViewStates.Visible;
                    else
                        this.view.Visibility = ViewStates.Gone;
                }
                catch(ObjectDisposedException)
                {
                }
            });
        }


        private void Destroy()
        {
            try
            {
                // Destroy runs only once; later calls, including Dispose, do nothing.
                if(destroyed)
                {
                    return;
                }
                destroyed = true;
                // Runs on the current activity, not the stored one, so the stored activity need
                // not still be alive.
                Plugin.CurrentActivity.CrossCurrentActivity.Current?.Activity?.RunOnUiThread(() =>
                {
                    this.animationCts?.Cancel();
                    this.animationCts = null;
                    this.OnDestroyAction?.Invoke();

                    // fragment cleanup
                    if (this.view != null)
                    {
                        this.view.Visibility = ViewStates.Gone;
                    }
                    if (this.fragment != null && this.fragmentManager != null)
                    {
                        if (!this.fragmentManager.IsDestroyed)
                        {
                            // Allows state loss so removal still works after the activity state
                            // has been saved; it is skipped when the manager is already destroyed.
                            this.fragmentManager.BeginTransaction().Remove(this.fragment).CommitAllowingStateLoss();
                        }
                        this.fragment = null;
                        this.fragmentManager = null;
                    }
                });
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error("Workout", $"Cannot access a disposed object. ex={ex}.");
            }
            catch (Exception ex)
            {
                Log.Error("Workout", $"Unable to destroy widget animator. ex={ex}");
            }

        }

        public void Dispose()
        {
            this.Destroy();
        }
    }
}
