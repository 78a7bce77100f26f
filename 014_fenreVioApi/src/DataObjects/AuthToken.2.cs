/*
 * Holds an access and refresh token and works out expiry locally: ExpiresAt is CreatedAt plus
 * ExpiresIn seconds, and the checks below compare it with local DateTime.Now.
 */
using System;
using Newtonsoft.Json;



namespace fenreVio.Api.DataObjects
{
	public class AuthToken
	{
		public AuthToken()
		{
		}

		public string AccessToken { get; set; }
		public string RefreshToken { get; set; }

		public string TokenType { get; set; }

		public int ExpiresIn { get; set; }

		/// <summary>
		/// When the JSON omits CreatedAt, the construction time stays, so expiry counts from when
		/// the object was made.
		/// </summary>
		public DateTime CreatedAt { get; set; } = DateTime.Now;

		protected bool CheckIfExpired(DateTime currentTime)
		{
			// Expired once ExpiresAt is at or before currentTime: CreatedAt 10:00 with ExpiresIn
			// 3600 gives 11:00, so at 11:00 this is true.
			return (ExpiresAt - currentTime).TotalSeconds <= 0;
		}

		[JsonIgnore]
		public DateTime ExpiresAt
		{
			get
			{
				return CreatedAt.AddSeconds(ExpiresIn);
			}
		}

		[JsonIgnore]
		public bool IsExpired
		{
			get
			{
				return CheckIfExpired(DateTime.Now);
			}
		}

		[JsonIgnore]
		public bool AlmostExpired
		{
			get
			{
				// Checks one hour ahead, so a token with 30 minutes left is not IsExpired but is
				// AlmostExpired.
				return CheckIfExpired(DateTime.Now + TimeSpan.FromHours(1));
			}
		}

		public bool IsValidToken ()
		{
			if ( string.IsNullOrWhiteSpace(AccessToken) )
				return false;

			if ( IsExpired )
				return false;

			return true;
		}
	}
}
