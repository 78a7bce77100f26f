using System;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Shire.Android.Ble.Headphone;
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

		/// <summary>A headphone scan stopped after the radio went off leaves no receiver behind: a later discovery end (a
		/// broadcast, delivered from the main loop) reports no scan end.</summary>
		[Fact]
		public void A_headphone_scan_stopped_with_the_radio_off_reports_no_end_afterwards()
		{
			HostEnvironment.PrepareMainLooper();
			var adapter = BluetoothAdapter.DefaultAdapter;
			var context = new Application();
			var scanner = new HeadphoneScanner(context);
			var ended = 0;
			scanner.Ended += (s, e) => ended++;
			try
			{
				adapter.Enable();
				scanner.ScanWithFilter(new HeadphoneDeviceFilter(), null);
				adapter.Disable();
				scanner.StopScan();
				context.SendBroadcast(new Intent(BluetoothAdapter.ActionDiscoveryFinished));
				HostEnvironment.RunMainLoop(TimeSpan.FromMilliseconds(100));
				Assert.Equal(0, ended);
			}
			finally
			{
				scanner.Dispose();
				adapter.Disable();
			}
		}
	}
}
