/*
 * Adapts the analytics contract to a Segment client while tracking whether a user is signed in.
 * Initialize stores the anonymous and user ids, then initializes the client with the key.
 * UpdateIds builds options carrying the anonymous id only while no user id is set. Screen and
 * Track send the current user id with those options, so events stay anonymous until Identity
 * records a user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Segment;
using Segment.Model;

namespace fenreVio.Analytics
{
	/// <summary>
	/// Segment.io analytics adaptor.
	/// </summary>
	public class SegmentAnalytics : IAnalytics
	{
		protected readonly IClient segmentClient;
		private string AnonymousIdValue;

		protected Options SegmentOptions;
		protected string UserId{ get; private set; }
		protected string ReportedAnonymousId{ get { return this.SegmentOptions?.AnonymousId; } }


		public SegmentAnalytics( LogDelegate logger ):this(new Client(){ Logger = logger } )
		{
		}


		public SegmentAnalytics( IClient segmentClient )
		{
			this.segmentClient = segmentClient;
		}


		public virtual void Initialize( string apiKey, string anonymousId, string currentlyLoggedInUserId, Config config=null )
		{
			this.AnonymousIdValue = anonymousId;
			this.UserId           = currentlyLoggedInUserId;
			this.UpdateIds();
			this.segmentClient.Initialize( apiKey, config );
		}


		private void UpdateIds()
		{
			// Example: with user id null and anonymous id "a1", options carry "a1"; once a user id
			// is set, options become null.
			this.SegmentOptions = String.IsNullOrEmpty( this.UserId ) ? new Options(){ AnonymousId = this.AnonymousIdValue } : null;
		}


		/// <summary>
		/// Whether a sign-in ties the device's earlier anonymous activity to the user (off where many users share
		/// one device).
		/// </summary>
		public bool ShouldIdentifyAnonymousUser { get; set; } = true;

		public async Task Identity( string userId, IDictionary<string, object> traits=null )
		{
			this.UserId = userId;
			if( !String.IsNullOrEmpty( userId ) )
			{
				await this.segmentClient.Identify( userId, traits, null );
				// Options still reflect the previous user id here, so an anonymous id is present
				// only when no user was signed in before this call.
				if( this.ShouldIdentifyAnonymousUser && !String.IsNullOrEmpty( this.SegmentOptions?.AnonymousId ) )
					await this.Alias( this.SegmentOptions.AnonymousId, this.UserId );
			}
			// An empty userId, as on sign-out, restores the anonymous options.
			this.UpdateIds();
		}


		private async Task Alias( string previousId, string userId )
		{
			await this.segmentClient.Alias( previousId, userId, null );
		}


		public async Task Screen( string screenName, IDictionary<string, object> properties=null )
		{
			//use the last part of the screen name
			string screen   = screenName.Split( '.' ).Last();
			// Only the last dotted segment is sent, so "App.Views.Home" is reported as "Home".
			await this.segmentClient.Screen( this.UserId, screen, "", properties, this.SegmentOptions );
		}


		public async Task Track( string eventName, IDictionary<string, object> properties=null )
		{
			await this.segmentClient.Track( this.UserId, eventName, properties, this.SegmentOptions );
		}
	}
}
