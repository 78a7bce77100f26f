using System;
using System.Threading.Tasks;
using Android.App;
using Shire.Android.Usb.Firmware;
using Shire.Core.FitPro.Console.Mock;
using Xunit;

namespace Shire.Android.Tests
{
	public class BootLoaderTests
	{
		class ResettingConsole : MockTreadmillFitProConsole
		{
			public ResettingConsole() : base(new MockFitProConsoleOptions()) { }
			public override Task ResetBrainboard() => Task.CompletedTask;
		}

		/// <summary>A board that never comes back on USB as its bootloader after the reset: the reset reports failure.</summary>
		[Fact]
		public async Task A_reset_whose_bootloader_never_connects_reports_failure()
		{
			Application.Context = new Application();
			try
			{
				var reset = new BootLoader(new ResettingConsole()).ResetBrainBoard();
				Assert.Same(reset, await Task.WhenAny(reset, Task.Delay(TimeSpan.FromSeconds(60))));
				Assert.False(await reset);
			}
			finally
			{
				Application.Context = null;
			}
		}
	}
}
