/*
 * Shows Feed.fm music status in a two-line layout by overriding the base widget's state hooks
 * (off, disabled, paused, playing, loading). Each hook sets the header text and switches which
 * views are visible. Init inflates the layout and stores the views the hooks use, so it must run
 * before any hook, because they use those fields without null checks. Title and artist lines are
 * visible only while playing. The marquee hooks scroll one horizontal scroller and snap it back
 * when cancelled.
 */
using System;

using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;

using fenreVio.Extensions.Android;

using Shire.Android.Controls;
using Shire.Core.ShireMvx;

using Wolf.Core.Resources;

using MvvmCross.Platform;

namespace Wolf.Android.Music.FeedFm
{
	/// <summary>
	/// Register gives the Java class name, so layout XML can refer to this widget by that name.
	/// </summary>
	[Register("wolf.android.music.feedfm.TwoLineFeedFmWidget")]
	public class TwoLineFeedFmWidget
		: StaticFeedFmWidget
	{
		/// <summary>
		/// The one scroller that AnimateMarquees and ForceUpdateViews act on; it is set in Init.
		/// </summary>
		HorizontalScrollView scrollView;
		AppCompatTextView informationBox;
		AppCompatTextView currentlyPlayingTextView;
		ImageView feedFmLogo;
		protected override int LayoutResId => Resource.Layout.TwoLineFeedFmLayout;

		/// <summary>
		/// JNI constructor used when the runtime wraps an existing Java instance; it does no setup
		/// of its own.
		/// </summary>
		public TwoLineFeedFmWidget(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{}

		public TwoLineFeedFmWidget(Context context)
			: base(context)
		{}

		public TwoLineFeedFmWidget(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{}

		public TwoLineFeedFmWidget(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{}

		/// <summary>
		/// Invisible keeps the widget's layout space, while Gone removes the spinner from layout
		/// entirely.
		/// </summary>
		protected override void SetUiForOff()
		{
			Visibility = ViewStates.Invisible;
			feedFmLogo.Visibility = ViewStates.Invisible;
			loadingView.Visibility = ViewStates.Gone;
		}

		protected override void SetUiForDisabled()
		{
			Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_unavailable;
			informationBox.Text = AppStrings.feed_fm_unavailable_for_workout;

			currentlyPlayingTextView.Visibility = ViewStates.Visible;
			informationBox.Visibility = ViewStates.Visible;
			feedFmLogo.Visibility = ViewStates.Visible;

			titleTextView.Visibility = ViewStates.Gone;
			artistAlbumTextView.Visibility = ViewStates.Gone;
			loadingView.Visibility = ViewStates.Gone;
		}

		protected override void SetUiForPaused()
		{
			Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_paused;
			informationBox.Text = AppStrings.feed_fm_paused_description;

			informationBox.Visibility = ViewStates.Visible;
			feedFmLogo.Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Visibility = ViewStates.Visible;

			titleTextView.Visibility = ViewStates.Gone;
			artistAlbumTextView.Visibility = ViewStates.Gone;
			loadingView.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Trainer-select stations get a different header line. The marquee restarts only when none
		/// is running, so repeated Playing calls do not reset a scroll already in progress.
		/// </summary>
		protected override void SetUiForPlaying()
		{
			Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Text = IsTrainerSelectStation ? AppStrings.feed_fm_simulcast_playing_trainer_select_station : AppStrings.feed_fm_currently_playing;

			informationBox.Visibility = ViewStates.Gone;
			feedFmLogo.Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Visibility = ViewStates.Visible;

			titleTextView.Visibility = ViewStates.Visible;
			artistAlbumTextView.Visibility = ViewStates.Visible;
			loadingView.Visibility = ViewStates.Gone;

			if(!IsMarqueeAnimating)
			{
				ResetAnimation();
			}
		}

		/// <summary>
		/// Invisible rather than Gone keeps the space of the title, artist and info views. The
		/// widget's own visibility is not touched, so loading after Off leaves it hidden.
		/// </summary>
		protected override void SetUiForLoading()
		{
			currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_loading;

			informationBox.Visibility = ViewStates.Invisible;
			feedFmLogo.Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Visibility = ViewStates.Visible;

			titleTextView.Visibility = ViewStates.Invisible;
			artistAlbumTextView.Visibility = ViewStates.Invisible;
			loadingView.Visibility = ViewStates.Visible;
		}

		protected override void Init(Context context, IAttributeSet attrs)
		{
			InitDependencies();
			ResolveServices();

			// Defaults to tablet when no IDeviceInformation is registered, which picks the c3
			// background below.
			var isTablet = true;
			if (Mvx.TryResolve(out IDeviceInformation deviceInformation))
			{
				isTablet = deviceInformation.IsTablet;
			}

			// attachToRoot puts the inflated views under this widget so the FindViewById calls
			// below find them; the ?. skips inflation if From yields null.
			LayoutInflater.From(context)?.Inflate(LayoutResId, this, attachToRoot: true);

			currentlyPlayingTextView = FindViewById<AppCompatTextView>(Resource.Id.FeedFmCurrentlyPlayingTextView);
			feedFmLogo = FindViewById<ImageView>(Resource.Id.FeedFmLogo);
			informationBox = FindViewById<AppCompatTextView>(Resource.Id.FeedFmInformationBox);
			// Only the info box and the root layout are null-checked; the other lookups are stored
			// as they are.
			if(informationBox != null)
			{
				informationBox.Text = IsTrainerSelectStation ? AppStrings.feed_fm_simulcast_playing_trainer_select_station : AppStrings.feed_fm_currently_playing;
			}

			var feedFmWidgetView = FindViewById<ConstraintLayout>(Resource.Id.FeedFmWidgetView);
			if(feedFmWidgetView != null)
			{
				feedFmWidgetView.SetBackgroundColor(context.GetColorCompat(isTablet ? Resource.Color.c3 : Resource.Color.search_view_background));
			}

			titleTextView = FindViewById<AppCompatTextView>(Resource.Id.FeedFmStationTitleTextView);
			artistAlbumTextView = FindViewById<AppCompatTextView>(Resource.Id.FeedFmStationArtistAlbumTextView);
			scrollView = FindViewById<HorizontalScrollView>(Resource.Id.feed_fm_scroller2);
			loadingView = FindViewById<CircularLoadingView>(Resource.Id.feed_fm_loading_view);
		}

		/// <summary>
		/// Cancellation returns false and, unless disposed, snaps the scroller back through
		/// ForceUpdateViews. Other exceptions propagate. The finally block clears
		/// IsMarqueeAnimating on every path, so SetUiForPlaying can start a new run.
		/// </summary>
		protected override async Task<bool> AnimateMarquees(CancellationToken ctx)
		{
			var fullAnimation = AnimateMarquee(scrollView, ctx);

			try
			{
				await Task.WhenAll(fullAnimation);
			}
			catch (OperationCanceledException)
			{
				if(isDisposed)
				{
					return false;
				}

				ForceUpdateViews();
				return false;
			}
			finally
			{
				IsMarqueeAnimating = false;
			}

			// The task has already completed here, so reading Result does not block.
			return fullAnimation.Result;
		}

		protected override void ForceUpdateViews()
		{
			// Returns early once disposed, so no layout calls reach the scroller after that.
			if(isDisposed)
			{
				return;
			}

			// Forces a fresh layout pass, scrolls back to the start, and requests a redraw.
			scrollView.ForceLayout();

			scrollView.ScrollX = 0;

			scrollView.Invalidate();

			scrollView.RequestLayout();
		}
	}
}
