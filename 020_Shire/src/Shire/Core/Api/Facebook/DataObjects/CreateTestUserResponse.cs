namespace Shire.Core.Api.Facebook.DataObjects {
	/// <summary>
	/// Test user details returned by CreateTestUser, mapped from snake-case JSON names.
	/// </summary>
	public class CreateTestUserResponse {
		public string Id { get; set; }
		public string AccessToken { get; set; }
		public string LoginUrl { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
	}
}
