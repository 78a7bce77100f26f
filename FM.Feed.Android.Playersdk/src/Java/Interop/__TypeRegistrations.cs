/*
 * Lets the Android runtime map Java class names in the fm/feed/android/playersdk package to
 * managed types. RegisterPackages gives TypeManager the package prefix together with a converter.
 * Each lookup then resolves a Java name through a table of "java:managed" pairs and returns null
 * when there is no entry or no matching type.
 */
using System;
using Android.Runtime;

namespace Java.Interop
{
	internal class __TypeRegistrations
	{
	private static string[] package_fm_feed_android_playersdk_mappings;public static void RegisterPackages ()
				{
					TypeManager.RegisterPackages (
							new string[]{"fm/feed/android/playersdk"},
							new Converter<string, Type>[]{new Converter<string, Type>(lookup_fm_feed_android_playersdk_package)}
					);
				}
				
				static Type Lookup (string[] mappings, string javaType)
				{
					var mapping = TypeManager.LookupTypeMapping (mappings, javaType);
					if (mapping == null)
						return null;
					return Type.GetType (mapping);
				}
				
				static Type lookup_fm_feed_android_playersdk_package (string klass)
				{
				// The table is built on the first lookup and reused after that.
				if (package_fm_feed_android_playersdk_mappings == null) {
				package_fm_feed_android_playersdk_mappings = new string[]{
					"fm/feed/android/playersdk/MixingAudioPlayer$Companion:FM.Feed.Android.Playersdk.MixingAudioPlayerCompanion",
					"fm/feed/android/playersdk/RestApi$Companion:FM.Feed.Android.Playersdk.RestApiCompanion",
					"fm/feed/android/playersdk/SessionUpdateListener$DefaultImpls:FM.Feed.Android.Playersdk.SessionUpdateListenerDefaultImpls",
					"fm/feed/android/playersdk/SimulcastApi$Companion:FM.Feed.Android.Playersdk.SimulcastApiCompanion",
					};
				}
				return Lookup (package_fm_feed_android_playersdk_mappings, klass);
				}
				
	}
}
