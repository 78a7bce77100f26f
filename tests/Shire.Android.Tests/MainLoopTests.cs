using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Xunit;

namespace Shire.Android.Tests
{
	[Collection("main looper")]
	public class MainLoopTests
	{
		/// <summary>A main loop kept busy (a looping animation, which takes no time here: the in-workout HR widget's warm-up
		/// icon under ActivePulse) returns at the end of its duration, so the host goes on reading its commands.</summary>
		[Fact]
		public void A_main_loop_kept_busy_returns_at_the_end_of_its_duration()
		{
			HostEnvironment.PrepareMainLooper();
			var handler = new Handler(Looper.MainLooper);
			var runs = 0;
			var stop = false;
			void Again() { runs++; if (!stop) handler.Post(Again); }
			handler.Post(Again);
			var loop = Task.Run(() => HostEnvironment.RunMainLoop(TimeSpan.FromMilliseconds(50)));
			var returned = loop.Wait(TimeSpan.FromSeconds(5));
			stop = true;
			Assert.True(returned);
			Assert.True(runs > 1);
		}
	}
}
