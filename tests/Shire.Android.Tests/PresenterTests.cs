using Android.Content;
using MvvmCross.Core.ViewModels;
using Shire.Android.ShireMvx;
using Xunit;

namespace Shire.Android.Tests
{
	public class PresenterTests
	{
		public class ProfileViewModel : MvxViewModel { }

		class CountingPresenter : ShirePresenter
		{
			public int Started;
			public CountingPresenter() : base(null, typeof(PresenterTests).Assembly) { }
			protected override Intent CreateIntentForRequest(MvxViewModelRequest request) => new Intent();
			protected override void Show(Intent intent) => Started++;
		}

		/// <summary>A settings row tapped twice in a burst (two plain requests, no presentation values) opens its
		/// screen once, as the presenter's request helper drops a repeat within its 500 ms.</summary>
		[Fact]
		public void A_screen_asked_for_twice_at_once_is_shown_once()
		{
			var presenter = new CountingPresenter();
			presenter.Show(new MvxViewModelRequest(typeof(ProfileViewModel), null, null));
			presenter.Show(new MvxViewModelRequest(typeof(ProfileViewModel), null, null));
			Assert.Equal(1, presenter.Started);
		}
	}
}
