/*
 * Plays the onboarding video. When the video ends or is skipped, it opens the wall screen with the
 * email and activation flag from navigation, then closes itself. A skip and a completed playback
 * each record their own analytics event before calling the base. The wall page is preloaded once
 * the skip button appears.
 */
using Wolf.Core.Services;
using Wolf.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using MvvmCross.Platform;
using Shire.Core.Hollywood;

namespace Wolf.Core.ViewModels.Onboarding
{
	public class OnboardingVideoViewModel : BaseVideoViewModel
	{
		public override string BrightcoveVideoId {
			get {
				return VideoId;
			}
		}

		/// <summary>
		/// The pre-video screen also uses this id, to prebuffer the same video.
		/// </summary>
		public const string VideoId = "5752311383001";

		string email;

		bool isActivationFlow;

		IWolfAnalytics wolfAnalytics;

		#region Constructors

		public OnboardingVideoViewModel (ILocalSettings localSettings, IVideoService videoService, IWolfAnalytics wolfAnalytics, IWifiService wifiService = null)
			: base (localSettings, videoService, wifiService)
		{
			this.wolfAnalytics = wolfAnalytics;

			// Sets a property of the base video view model, which holds its use.
			ShowSkipSecondsRemaining = 30;
		}

		public virtual void Init (BaseOnboardingViewModel.NavObject nav)
		{
			email = nav.Email;
			isActivationFlow = nav.IsActivationFlow;
		}

		protected override void SkipButtonDidShow ()
		{
			base.SkipButtonDidShow();
			this.InvokeOnMainThread(() => {
				// Moved onto the main thread before the web-view store is resolved and used.
				Mvx.Resolve<Shire.Core.WebView.IWebViewStore>().PreloadWebView(OnboardingWallViewModel.WebViewUrl, BaseOnboardingViewModel.GetWebViewConfigs(), 45);
			});
		}

		protected override void SkipButtonPressed()
		{
			wolfAnalytics.OnboardingVideoSkipped();
			base.SkipButtonPressed();
		}

		protected override void VideoPlaybackCompleted(bool completed)
		{
			// Recorded whatever value completed has.
			wolfAnalytics.OnboardingVideoWasntSkipped();
			base.VideoPlaybackCompleted(completed);
		}

		#endregion

		protected override void NavigateToNext ()
		{
			// The base navigation runs first; the wall screen is then opened and this screen
			// closed.
			base.NavigateToNext ();

			ShowViewModel<OnboardingWallViewModel> (new BaseOnboardingViewModel.NavObject()
				{
					Email = email,
					IsActivationFlow = isActivationFlow

				}, ShireViewParams.ClearStackToRequested() 
			);

			DoClose();
		}
	}
}
