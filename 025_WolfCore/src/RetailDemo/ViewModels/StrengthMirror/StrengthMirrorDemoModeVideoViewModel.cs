/*
 * Specializes the generic demo-mode video screen for Strength Mirror by requiring the Strength
 * Mirror demo service; all playback behavior comes from DemoModeVideoViewModel.
 */
using fenreVio.Video;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Facades;
using Shire.Core.Util;
using Wolf.Core.Media.Services;
using Wolf.Core.Resources;
using Wolf.Core.RetailDemo.Services.StrengthMirror;
using Wolf.Core.Services;
using Wolf.Core.Services.Platform;

namespace Wolf.Core.RetailDemo.ViewModels.StrengthMirror
{
	public class StrengthMirrorDemoModeVideoViewModel
		: DemoModeVideoViewModel
	{
		/// <summary>
		/// Every dependency is forwarded unchanged to the base constructor, and no state of its own
		/// is added.
		/// </summary>
		public StrengthMirrorDemoModeVideoViewModel(
			ILocalSettings localSettings,
			IStrengthMirrorDemoModeService demoModeService,
			ICombinedAudioVideoPlayer videoPlayer,
			IMainThreadSchedulerService schedulerService,
			IPlatformMediaVolumeService platformMediaVolumeService,
			IMediaSettings mediaSettings,
			IVolumeFacade volumeFacade)
			: base(localSettings, demoModeService, videoPlayer, schedulerService, platformMediaVolumeService, mediaSettings, volumeFacade)
		{
		}
	}
}
