namespace Shire.Core.Api.Facebook.DataObjects {
	/// <summary>
	/// Profile fields from GetBasicProfileInfo; snake-case mapping turns first_name into FirstName.
	/// </summary>
	public class BasicProfileInfoResponse {
		public string Id { get; set; }
		public string Birthday { get; set; }
		public string Email { get; set; }
		public string Gender { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
	}
}
