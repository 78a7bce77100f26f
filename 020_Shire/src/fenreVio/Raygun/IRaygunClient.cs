/*
 * Error-reporting client: initialize it with a client id, set the user details, and send
 * exceptions with tags and data in the background.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace fenreVio.Raygun
{
	public interface IRaygunClient
	{
		IObservable<RaygunMessageEventArgs> OnRaygunError {get;}

		string FullAppVersion {get;}

		void Initialize(string clientId);

		void UpdateUserInfo(string username, string fullName, string email);

		void SendInBackground(Exception exception, IList<string> tags, IDictionary customData);
	}
}
