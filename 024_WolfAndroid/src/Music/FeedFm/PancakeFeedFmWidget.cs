/*
 * Shows a music stream's state inside a horizontally scrolling strip. Each SetUiFor override sets
 * the text and visibility of a header line, an information line, the logo, the track title, the
 * artist/album line and a spinner for one state. Init inflates the layout and looks up every view;
 * it must run before any SetUiFor method, because those methods use the view fields without null
 * checks. The marquee scrolls a single view, and a cancelled scroll snaps back to its start unless
 * the widget is disposed.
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
using Wolf.Core.Resources;

namespace Wolf.Android.Music.FeedFm
{
	public class PancakeFeedFmWidget : StaticFeedFmWidget
	{
		private HorizontalScrollView pancakeScrollView;

		private AppCompatTextView informationBox;

		private AppCompatTextView currentlyPlayingTextView;

		private ImageView feedFmLogo;

		protected override int LayoutResId => Resource.Layout.layout_pancake_feedfm;

		public PancakeFeedFmWidget(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public PancakeFeedFmWidget(Context context) : base(context)
		{
		}

		public PancakeFeedFmWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public PancakeFeedFmWidget(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
		}

		protected override void SetUiForOff()
		{
			// The off state hides the widget itself as well as each child. Invisible keeps the
			// children's space, while the spinner is removed with Gone.
			Visibility = ViewStates.Invisible;
			informationBox.Visibility = ViewStates.Invisible;
			feedFmLogo.Visibility = ViewStates.Invisible;
			currentlyPlayingTextView.Visibility = ViewStates.Invisible;
			titleTextView.Visibility = ViewStates.Invisible;
			artistAlbumTextView.Visibility = ViewStates.Invisible;
			loadingView.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Disabled and paused differ only in their two strings. Both remove the track lines with
		/// Gone, so the strip collapses to the header, the information line and the logo.
		/// </summary>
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

		protected override void SetUiForPlaying()
		{
			Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Text = (IsTrainerSelectStation ? AppStrings.feed_fm_simulcast_playing_trainer_select_station : AppStrings.feed_fm_currently_playing);
			informationBox.Visibility = ViewStates.Gone;
			feedFmLogo.Visibility = ViewStates.Visible;
			currentlyPlayingTextView.Visibility = ViewStates.Visible;
			titleTextView.Visibility = ViewStates.Visible;
			artistAlbumTextView.Visibility = ViewStates.Visible;
			loadingView.Visibility = ViewStates.Gone;
			// The marquee restarts only when none is running, so a repeated playing update does
			// not reset a scroll already in progress.
			if (!IsMarqueeAnimating)
			{
				ResetAnimation();
			}
		}

		/// <summary>
		/// Loading leaves the widget's own Visibility unchanged. The track lines are Invisible
		/// rather than Gone, so their space stays reserved for the playing state.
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
			// With no device-information service registered, the widget is treated as a tablet and
			// gets the white_10 background.
			var isTablet = true;
			if (MvvmCross.Platform.Mvx.TryResolve(out global::Shire.Core.ShireMvx.IDeviceInformation deviceInformation))
			{
				isTablet = deviceInformation.IsTablet;
			}

			// The layout is attached to this view, so the FindViewById lookups below search it.
			LayoutInflater.From(context)?.Inflate(LayoutResId, this, true);
			currentlyPlayingTextView = FindViewById<AppCompatTextView>(Resource.Id.currentlyPlayingTextView);
			if (currentlyPlayingTextView != null)
			{
				// TextSize is set in scaled pixels, so this is 10sp.
				currentlyPlayingTextView.TextSize = 10f;
			}

			feedFmLogo = FindViewById<ImageView>(Resource.Id.feedFmLogo);
			informationBox = FindViewById<AppCompatTextView>(Resource.Id.informationBox);
			if (informationBox != null)
			{
				// This is only the initial text; the disabled and paused states overwrite it.
				informationBox.Text = IsTrainerSelectStation ? AppStrings.feed_fm_simulcast_playing_trainer_select_station : AppStrings.feed_fm_currently_playing;
			}

			ConstraintLayout layout = FindViewById<ConstraintLayout>(Resource.Id.PancakeFmBackground);
			layout?.SetBackgroundColor(context.GetColorCompat(isTablet ? Resource.Color.white_10 : Resource.Color.white_02));
			titleTextView = FindViewById<AppCompatTextView>(Resource.Id.trackTitleTextView);
			artistAlbumTextView = FindViewById<AppCompatTextView>(Resource.Id.artistAlbumTextView);
			pancakeScrollView = FindViewById<HorizontalScrollView>(Resource.Id.pancakeScrollView);
			loadingView = FindViewById<CircularLoadingView>(Resource.Id.streamingLoadingView);
		}

		/// <summary>
		/// Only one scroll view animates, so WhenAll behaves like awaiting that single task. A
		/// cancelled scroll returns false. The finally block clears IsMarqueeAnimating on success,
		/// on cancellation and on any other exception.
		/// </summary>
		protected override async Task<bool> AnimateMarquees(CancellationToken ctx)
		{
			Task<bool> fullAnimation = AnimateMarquee(pancakeScrollView, ctx);
			try
			{
				await Task.WhenAll(fullAnimation);
			}
			catch (OperationCanceledException)
			{
				if (isDisposed)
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

			// The task has finished by this point, so Result does not block.
			return fullAnimation.Result;
		}

		protected override void ForceUpdateViews()
		{
			if (!isDisposed)
			{
				pancakeScrollView.ForceLayout();
				// Setting ScrollX to 0 returns the text to its start. The layout requests
				// re-measure the view, and Invalidate redraws it.
				pancakeScrollView.ScrollX = 0;
				pancakeScrollView.Invalidate();
				pancakeScrollView.RequestLayout();
			}
		}
	}
}
