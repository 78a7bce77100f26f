/*
 * Screen shown before the onboarding video. It starts prebuffering the video as soon as it is
 * built. Its start command opens the video screen with the email and activation flag it received,
 * then closes itself.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using Shire.Core.Hollywood;

namespace Wolf.Core.ViewModels.Onboarding
{
	/// <summary>
	/// Used to show initial text and tap a button to start onboarding video
	/// </summary>
	public class OnboardingPreVideoViewModel : BaseViewModel
	{
		#region Bindings

		public ICommand StartVideo
		{
			get { return new MvxCommand (DoStartVideo); }
		}

		#endregion

		#region Members

		string email;

		bool isActivationFlow;

		#endregion

		#region Constructor

		public OnboardingPreVideoViewModel (ILocalSettings localSettings, Shire.Core.Hollywood.IVideoService videoService)
			: base (localSettings)
		{
			// Prebuffering starts at construction, before Init runs, so the video is already
			// loading while this screen is on display.
			videoService.StartPrebufferingVideo (OnboardingVideoViewModel.VideoId);
		}

		public virtual void Init (BaseOnboardingViewModel.NavObject nav)
		{
			email = nav.Email;
			isActivationFlow = nav.IsActivationFlow;
		}

		#endregion

		#region Commands

		void DoStartVideo ()
		{
			// The values are passed on unchanged, so the wall screen after the video also receives
			// them.
			ShowViewModel<OnboardingVideoViewModel>(new BaseOnboardingViewModel.NavObject()
				{
					Email = email,
					IsActivationFlow = isActivationFlow
				}
			);

			DoClose ();
		}

		#endregion
	}
}
