/*
 * Card that shows the current track's title and its artist and album line, each in a horizontal
 * scroll view that scrolls back and forth like a marquee when its text is too wide. There are two
 * modes. In normal display, each change to Visible, or a track change on the pancake subclass,
 * starts a loop that waits, scrolls both lines, and repeats every 20 seconds for as long as some
 * text overflows. In notification mode, ShowAsNotification shows a track, runs one scroll, waits
 * out a minimum time, and then emits on WhenMarqueeIsFinished. Every scroll is tied to the one
 * shared animationCts. Each new start cancels and replaces it, so at most one sequence is live at
 * a time. Touches are consumed, so users cannot scroll the text by hand.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using Shire.Core.Music.FeedFm;
using Wolf.Android.Util;
using Wolf.Core.Services.MainThread;
using Wolf.Core.Util;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using System.Diagnostics;

namespace Wolf.Android.Music.FeedFm
{
    /// <summary>
    /// Implements IOnTouchListener so that it can consume touches on its own scroll views.
    /// </summary>
    public class FeedFmWidget : CardView, View.IOnTouchListener
    {
        protected AppCompatTextView titleTextView;
        protected AppCompatTextView artistAlbumTextView;

        protected HorizontalScrollView titleTextScrollView;
        protected HorizontalScrollView artistAlbumScrollView;

        /// <summary>
        /// The units differ: this value and MinimumNotificationTimeMs are milliseconds, and so is
        /// DelayBeforeScrollBack, which is used as an animator StartDelay. The two Seconds...
        /// values are passed to TimeSpan.FromSeconds.
        /// </summary>
        private const int DelayBeforeMarqueeScrollMs = 2000;
        /// <summary>
        /// Sets the scroll speed. A 150 px overflow takes 150 / 50 * 1000 = 3000 ms in each
        /// direction.
        /// </summary>
        private const float PixelsPerSecond = 50f;
        private const int MinimumNotificationTimeMs = 6500;
        private const int DelayBeforeScrollBack = 2000;
        private const int SecondsBetweenAutoScroll = 20;
        private const int SecondsBetweenPancakeAutoScroll = 2;

        /// <summary>
        /// True while ShowAsNotification owns the animation. While it is set, the Visibility setter
        /// and SetTrackInfo do not start their own marquee loops.
        /// </summary>
        private bool showingAsNotification;

        public bool IsMarqueeAnimating { get; set; }

        protected virtual int LayoutResId => Resource.Layout.alt_fit_store_music_player;

        protected bool isDisposed;
        /// <summary>
        /// Runtime constructor for wrapping an existing Java object. It does not call Init, so the
        /// view fields and mainThreadService stay unset.
        /// </summary>
        public FeedFmWidget(
            IntPtr javaReference,
            JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
        }

        public FeedFmWidget(Context context) :
            base(context)
        {
            Init(context, null);
        }

        public FeedFmWidget(
            Context context,
            IAttributeSet attrs) :
            base(context, attrs)
        {
            Init(context, attrs);
        }

        public FeedFmWidget(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        /// <summary>
        /// Resolves services, inflates the layout into this card, and caches the two text views and
        /// their scroll views. Subclasses can swap the layout through LayoutResId.
        /// </summary>
        protected virtual void Init(Context context, IAttributeSet attrs)
        {
            this.InitDependencies();

            // When no IDeviceInformation is registered, the widget is treated as a tablet and
            // keeps the layout's own background. Only phones get the darkBg color.
            var isTablet = true;
            if (Mvx.TryResolve(out IDeviceInformation deviceInformation))
            {
                isTablet = deviceInformation.IsTablet;
            }
            LayoutInflater.From(context)?.Inflate(
                this.LayoutResId,
                this,
                true);

            var root = this.FindViewById<ConstraintLayout>(Resource.Id.audioTrackInfoViewWidgetLayout);
            if (!isTablet && root != null)
            {
                root.SetBackgroundColor(context.GetColorCompat(Resource.Color.darkBg));
            }

            this.titleTextView = this.FindViewById<AppCompatTextView>(Resource.Id.title_tv);
            this.titleTextScrollView = this.FindViewById<HorizontalScrollView>(Resource.Id.title_sv);
            // Both scroll views route touches to OnTouch, which consumes them, so users cannot
            // drag the text while the marquee drives ScrollX.
            this.titleTextScrollView?.SetOnTouchListener(this);
            this.artistAlbumTextView = this.FindViewById<AppCompatTextView>(Resource.Id.info_tv);
            this.artistAlbumScrollView = this.FindViewById<HorizontalScrollView>(Resource.Id.info_sv);
            this.artistAlbumScrollView?.SetOnTouchListener(this);

        }

        protected void InitDependencies()
        {
            // TryResolve leaves the field null when the service isn't registered. AnimateMarquee
            // later uses it to start animators.
            Mvx.TryResolve(out this.mainThreadService);
        }

        private IMainThreadService mainThreadService;
        public AudioTrack AudioTrack { get; set; }
        public bool IsTrainerSelectStation { get; set; } = false;

        public virtual MusicState CurrentState { get; set; }

        public IObservable<object> WhenMarqueeIsFinished => this.whenMarqueeIsFinished;

        public string TitleText
        {
            get => this.titleTextView?.Text;
            set
            {
                if (isDisposed || this.titleTextView == null)
                {
                    return;
                }

                // Blank or whitespace text hides the view and keeps the previous Text. Only a
                // non-blank value is written.
                if (string.IsNullOrWhiteSpace(value))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Visibility = ViewStates.Visible;
                    titleTextView.Text = value;
                }
            }
        }

        public string ArtistAlbumText{
            get => this.artistAlbumTextView?.Text;
            set
            {
                if (isDisposed || this.artistAlbumTextView == null)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(value))
                {
                    artistAlbumTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    artistAlbumTextView.Visibility = ViewStates.Visible;
                    artistAlbumTextView.Text = value;
                }
            }
        }

        public void SetTrackInfo(AudioTrack audioTrack)
        {
            // Does nothing until Init has found both text views.
            if (isDisposed || this.titleTextView == null || this.artistAlbumTextView == null)
            {
                return;
            }

            // Needs both a title and an artist. A null track does not enter this branch: the ?.
            // chain yields null, which is not equal to true, so the code below runs and sets
            // AudioTrack and both texts to null.
            if (audioTrack?.Title.IsNullOrEmpty() == true ||
                 audioTrack?.Artist.IsNullOrEmpty() == true)
            {
                Log.Error("Audio", $"{nameof(this.SetTrackInfo)} called with empty values for {nameof(audioTrack)}: {audioTrack}");
                // Clears the visible text but leaves AudioTrack at its previous value.
                this.titleTextView.Text = string.Empty;
                this.artistAlbumTextView.Text = string.Empty;
                return;
            }


            this.AudioTrack = audioTrack;
            this.titleTextView.Text = audioTrack?.Title;
            // Missing album shows only the artist. Otherwise the line reads "Artist - Album", for
            // example "A - B".
            if (audioTrack?.Album.IsNullOrEmpty() != false)
            {
                this.artistAlbumTextView.Text = audioTrack?.Artist;
            }
            else
            {
                this.artistAlbumTextView.Text = audioTrack?.Artist + " - " + audioTrack?.Album;
            }
            // Resets both scroll positions to 0 and relayouts, so the new text width is measured
            // from the start.
            this.ForceUpdateViews();
            // Only the pancake subclass restarts the marquee on a new track, after 2 seconds
            // instead of 20, and only when it is visible and not in notification mode.
            if ((this is PancakeFeedFmWidget) && Visibility == ViewStates.Visible && !this.showingAsNotification)
            {
                this.CancelAnimation();
                this.animationCts = new CancellationTokenSource();
                this.AnimateMarqueeAfterTime(this.animationCts.Token, timeDelay: SecondsBetweenPancakeAutoScroll);
            }
        }

        /// <summary>
        /// Same restart as the pancake branch of SetTrackInfo, but it always runs: the previous
        /// sequence is cancelled, a new token is created, and scrolling starts after 2 seconds.
        /// </summary>
        public void ResetAnimation()
        {
            this.CancelAnimation();
            this.animationCts = new CancellationTokenSource();
            this.ForceUpdateViews();
            this.AnimateMarqueeAfterTime(this.animationCts.Token, timeDelay: SecondsBetweenPancakeAutoScroll);
        }

        public override ViewStates Visibility
        {
            get => base.Visibility;
            set
            {
                if (isDisposed)
                {
                    return;
                }

                // Setting the current value again does nothing, so the running marquee loop is not
                // restarted.
                if (base.Visibility == value)
                {
                    return;
                }
                // In notification mode with no track, every request is turned into Gone.
                if (AudioTrack == null && showingAsNotification)
                {
                    Log.Debug("Audio", $"FeedFm Widget - tried to change visibility to {value} when AudioTrack was null");
                    base.Visibility = ViewStates.Gone;
                    return;
                }
                base.Visibility = value;
                if (showingAsNotification)
                {
                    return;
                }
                // Any change outside notification mode cancels the running loop. Only Visible
                // starts a new one, which first scrolls after SecondsBetweenAutoScroll.
                this.CancelAnimation();
                this.animationCts = new CancellationTokenSource();
                if (value == ViewStates.Visible)
                {
                    this.ForceUpdateViews();
                    // Not awaited. The task's own catch handles cancellation.
                    this.AnimateMarqueeAfterTime(this.animationCts.Token);
                }
            }
        }

        /// <summary>
        /// Waits timeDelay seconds, scrolls both lines once, then repeats with the default
        /// 20-second delay. Pancake example: first scroll at 2 s, and later scrolls at 20 s
        /// intervals after each run ends. Cancellation at any await ends the loop and clears
        /// IsMarqueeAnimating.
        /// </summary>
        protected async Task AnimateMarqueeAfterTime(CancellationToken ctx, int timeDelay = SecondsBetweenAutoScroll)
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(timeDelay), ctx);

                // CancelAnimation sets animationCts to null, so if it has run, no scroll starts.
                if (this.animationCts == null)
                {
                    return;
                }

                bool scrollsExceeded;
                scrollsExceeded = await this.AnimateMarquees(ctx);
                this.IsMarqueeAnimating = false;


                // The loop continues only while at least one line overflowed. Text that fits ends
                // it after the first pass.
                if (scrollsExceeded && !ctx.IsCancellationRequested)
                {
                    await this.AnimateMarqueeAfterTime(ctx);
                }
            }
            catch (OperationCanceledException)
            {
                this.IsMarqueeAnimating = false;
                return;
            }
        }

        /// <summary>
        /// The flag is set before SetTrackInfo so that its pancake branch does not start a separate
        /// loop. After 2000 ms the scroll and a 6500 ms timer run together, so the notification
        /// lasts at least 8.5 s after the call.
        /// </summary>
        public async Task ShowAsNotification(AudioTrack audioTrack)
        {
            this.showingAsNotification = true;
            this.CancelAnimation();
            this.animationCts = new CancellationTokenSource();
            var ctx = this.animationCts.Token;
            SetTrackInfo(audioTrack);
            try
            {
                await Task.Delay(DelayBeforeMarqueeScrollMs, ctx);
                var animateMarqueesTask = this.AnimateMarquees(ctx);
                var minimumNotificationTimeTask = Task.Delay(MinimumNotificationTimeMs, ctx);

                // Waits for both tasks, so a short scroll still shows the notification for the
                // full minimum time.
                await Task.WhenAll(animateMarqueesTask, minimumNotificationTimeTask);
                return;
            }
            catch (OperationCanceledException)
            {
                // fail gracefully; user must have manipulated widget somehow, turned it off, or gotten a new song
                return;
            }
            finally
            {
                this.IsMarqueeAnimating = false;
                // A cancelled run leaves showingAsNotification set and emits nothing. Only a run
                // that completes hands control back to normal mode and signals subscribers.
                if (!this.isDisposed && !ctx.IsCancellationRequested)
                {
                    this.showingAsNotification = false;
                    this.whenMarqueeIsFinished.OnNext(null);
                }
            }
        }

        /// <summary>
        /// Scrolls the title and artist lines at the same time. Returns true if either one needed
        /// scrolling, and false when neither did, when cancelled, or when disposed.
        /// </summary>
        protected virtual async Task<bool> AnimateMarquees(CancellationToken ctx)
        {
            if (isDisposed)
            {
                return false;
            }
            var top = this.AnimateMarquee(this.titleTextScrollView, ctx);
            var bottom = this.AnimateMarquee(this.artistAlbumScrollView, ctx);
            try
            {
                await Task.WhenAll(top, bottom);
            }
            catch (OperationCanceledException)
            {
                // On cancellation both lines are snapped back to the start, unless the widget is
                // already disposed.
                if (isDisposed)
                {
                    return false;
                }
                this.ForceUpdateViews();
                return false;
            }
            // Both tasks completed inside WhenAll, so reading Result does not block.
            return top.Result || bottom.Result;
        }

        /// <summary>
        /// Sets ScrollX to 0 and requests a new layout for both lines. A marquee stopped part way
        /// is reset this way, and new text is measured again.
        /// </summary>
        protected virtual void ForceUpdateViews()
        {
            if (isDisposed)
            {
                return;
            }
            titleTextView.ForceLayout();
            titleTextScrollView.ScrollX = 0;
            titleTextScrollView.Invalidate();
            titleTextScrollView.RequestLayout();
            artistAlbumTextView.ForceLayout();
            artistAlbumScrollView.ScrollX = 0;
            artistAlbumScrollView.Invalidate();
            artistAlbumScrollView.RequestLayout();
        }

        /// <summary>
        /// Scrolls one line to its overflow and back. Returns false when there is no content, when
        /// the content never gets a width, or when the text fits.
        /// </summary>
        protected async Task<bool> AnimateMarquee(
            HorizontalScrollView scrollView,
            CancellationToken ctx)
        {
            var child = scrollView.GetChildAt(0);
            if (child == null)
            {
                // No child widget
                return false;
            }
            // The child hasn't been measured yet, so the method waits for the next global layout
            // pass and then runs again with real widths.
            if (child.Width <= 0)
            {
                // no child width, have to calculate when it's laid.
                var viewTreeObserver = child.ViewTreeObserver;
                if (viewTreeObserver == null)
                {
                    return false;
                }
                var taskCompletionSource = new TaskCompletionSource<bool>();

                async void OnGlobalLayout(object sender, EventArgs e)
                {
                    try
                    {
                        // The handler removes itself, so it runs only for the first layout pass.
                        viewTreeObserver.GlobalLayout -= OnGlobalLayout;
                        if (child.Width <= 0)
                        {
                            taskCompletionSource.TrySetResult(false);
                            return;
                        }
                        var result = await this.AnimateMarquee(scrollView, ctx);
                        taskCompletionSource.TrySetResult(result);
                    }
                    catch (OperationCanceledException exception)
                    {
                        taskCompletionSource.TrySetCanceled();
                        this.ForceUpdateViews();
                        Log.Debug("Audio", $"FeedFm Widget - TaskCanceledException in AnimateMarquee {exception}");
                    }
                }

                viewTreeObserver.GlobalLayout += OnGlobalLayout;
                // If the token is cancelled while waiting, the registration removes the layout
                // handler and cancels the awaited task. The using block ends the registration once
                // the wait is over.
                using (ctx.Register(() =>
                {
                    viewTreeObserver.GlobalLayout -= OnGlobalLayout;
                    taskCompletionSource.TrySetCanceled();
                }))
                {
                    return await taskCompletionSource.Task;
                }
            }

            // How far the text overflows, plus the fade length so that the last characters clear
            // the faded edge. Example: child 400 px, view 300 px, fade 20 px gives 120 px, which
            // takes 2400 ms each way.
            var scrollDistance = child.Width - scrollView.Width;
            if (scrollView.HorizontalFadingEdgeEnabled)
            {
                scrollDistance += scrollView.HorizontalFadingEdgeLength;
            }

            if (scrollDistance <= 0)
            {
                // Not wide enough to warrant being in a scroll view.
                return false;
            }

            scrollView.ScrollTo(0, 0);

            this.IsMarqueeAnimating = true;

            long animationDurationMs = (long)Math.Round(scrollDistance / PixelsPerSecond * 1000);
            var scrollAhead = ObjectAnimator
                .OfInt(scrollView, "scrollX", scrollDistance)
                .SetDuration(animationDurationMs);

            scrollAhead.SetInterpolator(new global::Android.Views.Animations.LinearInterpolator());

            var scrollBack = ObjectAnimator
                .OfInt(scrollView, "scrollX", 0)
                .SetDuration(animationDurationMs);

            scrollBack.SetInterpolator(new global::Android.Views.Animations.LinearInterpolator());
            // Pauses 2000 ms at the far end before scrolling back.
            scrollBack.StartDelay = DelayBeforeScrollBack;

            var animatorSet = new AnimatorSet();
            animatorSet.PlaySequentially(scrollAhead, scrollBack);
            // The animators have to start on the UI thread. The token is passed to
            // StartWithDisposal together with the animator set.
            await mainThreadService.InvokeOnMainThreadAsync(async () => await animatorSet.StartWithDisposal(ctx));
            return true;
        }

        /// <summary>
        /// Cancels before disposing, so pending delays and waits on the token end with
        /// OperationCanceledException. Setting the field to null is what the null check in
        /// AnimateMarqueeAfterTime looks for.
        /// </summary>
        private void CancelAnimation()
        {
            this.animationCts?.Cancel();
            this.animationCts?.Dispose();
            this.animationCts = null;
            this.IsMarqueeAnimating = false;
        }

        protected override void Dispose(bool disposing)
        {
            // The guard makes sure CancelAnimation runs only once. isDisposed is set only on the
            // disposing path.
            if (disposing && !isDisposed)
            {
                this.CancelAnimation();
                isDisposed = true;
            }

            base.Dispose(disposing);
        }

        protected CancellationTokenSource animationCts;

        /// <summary>
        /// Emits null each time a notification run completes without cancellation.
        /// </summary>
        private Subject<object> whenMarqueeIsFinished = new Subject<object>();

        /// <summary>
        /// Returning true consumes every touch on the two scroll views.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            return true;
        }

        /// <summary>
        /// Intercepting every event keeps touches from reaching the child views.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return true;
        }
    }
}
