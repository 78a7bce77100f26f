/*
 * Checks the Android flag client against a flag file at a temporary path: set flags come back
 * typed, a JSON flag maps onto VideoSettings, and flags missing from the file return the caller's
 * default, or false for a bool asked without one.
 */
using System.Collections.Generic;
using System.IO;
using Android.App;
using Com.Launchdarkly.Android;
using fenreVio.Api.DataObjects;
using Pelrenia.Core;
using Shire.Android.LaunchDarkly;
using Shire.Core.LaunchDarkly;
using Shire.Core.Services;
using Xunit;

namespace Shire.Android.Tests
{
	public class FeatureFlagTests
	{
		sealed class AppVersions : IAppVersionService
		{
			public VersionInfo MainAppVersionInfo { get; } = new VersionInfo("4.2.0", 420, "main");
			public Dictionary<string, VersionInfo> SupplementalVersionInfo { get; } = new Dictionary<string, VersionInfo>();
		}

		public class VideoSettings
		{
			public int MinBufferMs { get; set; }
		}

		[Fact]
		public void Flags_are_the_flag_service_values_and_an_unset_flag_answers_the_callers_default()
		{
			var flagFile = Path.GetTempFileName();
			File.WriteAllText(flagFile, "{\"bonded-hr-monitor\": true, \"min-webview-version\": 74, \"library-url\": \"https://example.test/library\", \"video-quality\": {\"MinBufferMs\": 2500}}");
			// FlagFile.Path is static, so it is pointed at this file here and cleared in finally
			// so no other test reads it.
			FlagFile.Path = flagFile;
			try
			{
				var settings = new LaunchDarklyCustomSettings(ConsoleType.Treadmill, 392570, false, null, true);
				using (var client = new LaunchDarklyClientAndroid(null, new Application(), new AppVersions(), null, settings, "anonymous-device"))
				{
					Assert.True(client.GetBool("bonded-hr-monitor"));
					Assert.Equal(74, client.GetInt("min-webview-version"));
					Assert.Equal("https://example.test/library", client.GetString("library-url"));
					Assert.Equal(2500, client.GetJsonObject<VideoSettings>("video-quality", null).MinBufferMs);

					Assert.False(client.GetBool("not-set"));
					Assert.True(client.GetBool("not-set", true));
					Assert.Equal(12, client.GetInt("not-set", 12));
					Assert.Equal("fallback", client.GetString("not-set", "fallback"));
					var fallback = new VideoSettings { MinBufferMs = 1 };
					// Same, not Equal: the caller's own fallback object is what comes back.
					Assert.Same(fallback, client.GetJsonObject("not-set", fallback));
				}
			}
			finally
			{
				FlagFile.Path = null;
				File.Delete(flagFile);
			}
		}
	}
}
