/*
 * Wraps callback arguments in EventArgs classes so .NET event handlers can receive them: a player,
 * a Java exception, a Play, a playback state, or a Play with two floats. Each class stores its
 * constructor arguments in private fields and exposes them through getter-only properties that
 * keep the positional names P0, P1 and P2. Nothing in these classes reassigns a field after
 * construction.
 */
using System;

using Android.Runtime;
using FM.Feed.Android.Playersdk.Models;
using Java.Lang;
using Kotlin;
using Square.OkHttp3;

namespace FM.Feed.Android.Playersdk
{
	/// <summary>
	/// Carries the player object supplied when a player becomes available.
	/// </summary>
	public class PlayerAvailableEventArgs : EventArgs
	{
		private global::FM.Feed.Android.Playersdk.FeedAudioPlayer p0;

		public PlayerAvailableEventArgs (global::FM.Feed.Android.Playersdk.FeedAudioPlayer p0)
		{
			this.p0 = p0;
		}

		public global::FM.Feed.Android.Playersdk.FeedAudioPlayer P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// P0 returns the Java exception exactly as passed, including null if null was given.
	/// </summary>
	public class PlayerUnavailableEventArgs : EventArgs
	{
		private global::Java.Lang.Exception p0;

		public PlayerUnavailableEventArgs (global::Java.Lang.Exception p0)
		{
			this.p0 = p0;
		}

		public global::Java.Lang.Exception P0 {
			get { return p0; }
		}
	}

	public class PlayItemBeganPlaybackEventArgs : EventArgs
	{
		private global::FM.Feed.Android.Playersdk.Models.Play p0;

		public PlayItemBeganPlaybackEventArgs(global::FM.Feed.Android.Playersdk.Models.Play p0)
		{
			this.p0 = p0;
		}

		public global::FM.Feed.Android.Playersdk.Models.Play P0
		{
			get { return p0; }
		}
	}

	/// <summary>
	/// Same shape as PlayerUnavailableEventArgs, used for the player-error event.
	/// </summary>
	public class PlayerErrorEventArgs : EventArgs
	{
		private global::Java.Lang.Exception p0;

		public PlayerErrorEventArgs (global::Java.Lang.Exception p0)
		{
			this.p0 = p0;
		}

		public global::Java.Lang.Exception P0 {
			get { return p0; }
		}
	}

	public class PlayerStateChangedEventArgs : EventArgs
	{
		private global::FM.Feed.Android.Playersdk.SimulcastPlaybackState p0;

		public PlayerStateChangedEventArgs (global::FM.Feed.Android.Playersdk.SimulcastPlaybackState p0)
		{
			this.p0 = p0;
		}

		public global::FM.Feed.Android.Playersdk.SimulcastPlaybackState P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// P1 and P2 return the two floats in the order passed; nothing checks them against each other
	/// or P0.
	/// </summary>
	public class SimulcastEventListenerProgressUpdateEventArgs : EventArgs
	{
		private global::FM.Feed.Android.Playersdk.Models.Play p0;
		private float p1;
		private float p2;

		public SimulcastEventListenerProgressUpdateEventArgs (global::FM.Feed.Android.Playersdk.Models.Play p0, float p1, float p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		public global::FM.Feed.Android.Playersdk.Models.Play P0 {
			get { return p0; }
		}

		public float P1 {
			get { return p1; }
		}

		public float P2 {
			get { return p2; }
		}
	}
}
