// Stand-in for the Feed.fm player itself (FeedAudioPlayer and its Builder, Java) behind part 008's binding: no Feed.fm
// service and no audio output are here. The binding's calls reach this code through the Android stand-in's Java.Interop
// hook (JniManagedClasses): the builder builds a player, and the player plays nothing but keeps what its callers read:
// the stations of the account, read from a JSON file named by the environment variable FEEDFM_STATIONS (a list of the
// stations' options, e.g. [{"id": "cardio-v1", "internalName": "cardio-v1", "displayName": "Cardio",
// "isSelectableStation": "true", "sortOrder": "1"}]; none without it), the active station, playing or paused, its volume.
// What the player is asked to do is printed ("feedfm: ..."). It calls back the listeners added to it, on the main thread
// as the SDK does: once built, the availability listeners hear that the player is available (the first station active,
// state ready to play) or, with no stations, unavailable; the state listeners hear each change of state (playing on
// play, paused on pause, ready to play on stop); the station-changed listeners hear the active station's change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;
using Java.Interop;
using Newtonsoft.Json.Linq;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage (AttributeTargets.Method, Inherited = false)]
	sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace FM.Feed.Android.Playersdk.Models
{
	public partial class Station
	{
		internal Station (IDictionary<string, global::Java.Lang.Object> options) : base (JniManagedClasses.NewHandle (), JniHandleOwnership.DoNotTransfer)
		{
			Options = options;
			JniManagedClasses.Bind (this);
		}
	}

	public partial class StationList
	{
		internal StationList (IntPtr handle, IEnumerable<Station> stations) : base (handle, JniHandleOwnership.DoNotTransfer)
		{
			this.stations.AddRange (stations);
		}
	}
}

namespace FM.Feed.Android.Playersdk
{
	using FM.Feed.Android.Playersdk.Models;

	static class FeedFmPlayerStandIn
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterJavaClasses ()
		{
			JniManagedClasses.Register ("fm/feed/android/playersdk/FeedAudioPlayer$Builder", new BuilderClass ());
			JniManagedClasses.Register ("fm/feed/android/playersdk/FeedAudioPlayer", new PlayerClass ());
			foreach (var listener in new [] { typeof (IAvailabilityListener), typeof (IStateListener), typeof (IStationChangedListener) })
				JniManagedClasses.RegisterCallback (listener);
		}

		/// <summary>Each setter gives the builder back; build gives a new player with the account's stations.</summary>
		sealed class BuilderClass : JniManagedClass
		{
			public override object InvokeInstance (string encodedMember, IJavaPeerable self) =>
				encodedMember.StartsWith ("build.", StringComparison.Ordinal) ? new Player ().Peer : (object) self;
		}

		/// <summary>Calls each listener of the type, later on the main thread, as the SDK's callbacks come; a disposed
		/// listener (its handle gone) is not called.</summary>
		static void CallBack<T> (List<IJavaPeerable> listeners, Action<T> call)
		{
			var called = listeners.OfType<T> ().ToList ();
			new global::Android.OS.Handler (global::Android.OS.Looper.MainLooper).Post (() => {
				foreach (var listener in called)
					if (((IJavaPeerable) listener).PeerReference.Handle != IntPtr.Zero)
						call (listener);
			});
		}

		sealed class Player
		{
			internal readonly FeedAudioPlayer Peer = new FeedAudioPlayer (JniManagedClasses.NewHandle (), JniHandleOwnership.DoNotTransfer);
			internal readonly StationList Stations = new StationList (JniManagedClasses.NewHandle (), ReadStations ());
			internal Station Active;
			internal bool Playing;
			internal float Volume;
			internal State State = State.Uninitialized;
			internal readonly List<IJavaPeerable> Listeners = new List<IJavaPeerable> ();

			public Player ()
			{
				lock (players)
					players [Peer.Handle] = this;
				// the session starts: with the account's stations the player is available, its first station active
				new global::Android.OS.Handler (global::Android.OS.Looper.MainLooper).Post (() => {
					lock (this) {
						if (Stations.Size () == 0) {
							State = State.Unavailable;
							CallBack<IAvailabilityListener> (Listeners, listener => listener.OnPlayerUnavailable (new global::Java.Lang.Exception ("no stations are available")));
						} else {
							Active = (Station) Stations.Get (0);
							CallBack<IAvailabilityListener> (Listeners, listener => listener.OnPlayerAvailable (Peer));
							ChangeState (State.ReadyToPlay);
						}
					}
				});
			}

			internal void ChangeState (State state)
			{
				if (State == state)
					return;
				State = state;
				CallBack<IStateListener> (Listeners, listener => listener.OnStateChanged (state));
			}
		}

		static readonly Dictionary<IntPtr, Player> players = new Dictionary<IntPtr, Player> ();

		static IEnumerable<Station> ReadStations ()
		{
			var path = Environment.GetEnvironmentVariable ("FEEDFM_STATIONS");
			if (string.IsNullOrEmpty (path) || !File.Exists (path))
				return Enumerable.Empty<Station> ();
			return JArray.Parse (File.ReadAllText (path)).OfType<JObject> ().Select (station => new Station (station.Properties ()
				.ToDictionary (option => option.Name, option => (global::Java.Lang.Object) new global::Java.Lang.String (option.Value.ToString ())))).ToList ();
		}

		static string Name (Station station) => station?.Options != null && station.Options.TryGetValue ("internalName", out var name) ? name?.ToString () : null;

		static void ChangeStation (Player player, Station station)
		{
			if (station == null || station == player.Active)
				return;
			player.Active = station;
			CallBack<IStationChangedListener> (player.Listeners, listener => listener.OnStationChanged (station));
		}

		sealed class PlayerClass : JniManagedClass
		{
			public override object InvokeInstance (string encodedMember, IJavaPeerable self, object [] args)
			{
				Player player;
				lock (players)
					if (self == null || !players.TryGetValue (self.PeerReference.Handle, out player))
						return null;
				lock (player) {
					switch (encodedMember.Substring (0, encodedMember.IndexOf ('.'))) {
					case "getStationList":
						return player.Stations;
					case "getActiveStation":
						return player.Active;
					case "addAvailabilityListener":
					case "addStateListener":
					case "addStationChangedListener":
						if (args [0] is IJavaPeerable listener)
							player.Listeners.Add (listener);
						return null;
					case "destroyInstance":
						player.Listeners.Clear ();
						return null;
					case "setActiveStation":
						ChangeStation (player, args [0] as Station);
						Console.WriteLine ($"feedfm: station {Name (player.Active)} active{(player.Playing ? ", playing" : "")}");
						return null;
					case "play":
						if (args.Length > 0 && args [0] is Station station)
							ChangeStation (player, station);
						player.Playing = player.Active != null;
						Console.WriteLine (player.Playing ? $"feedfm: playing station {Name (player.Active)}" : "feedfm: no station to play");
						if (player.Playing)
							player.ChangeState (State.Playing);
						return null;
					case "pause":
					case "stop":
						var stopped = encodedMember.StartsWith ("stop.", StringComparison.Ordinal);
						player.Playing = false;
						Console.WriteLine ($"feedfm: {encodedMember.Substring (0, encodedMember.IndexOf ('.'))}");
						if (player.State == State.Playing || stopped && player.State == State.Paused)
							player.ChangeState (stopped ? State.ReadyToPlay : State.Paused);
						return null;
					case "setVolume":
						player.Volume = (float) args [0];
						Console.WriteLine ($"feedfm: volume {player.Volume:0.##}");
						return null;
					case "getCurrentPlaybackTime":
					case "getCurrentPlayDuration":
						return 0f;
					default:
						return null;
					}
				}
			}
		}
	}
}
