namespace Shire.Core.Util.Google
{
    /// <summary>
    /// The Google account's profile as the platform's sign-in reads it, with the code the server
    /// exchanges for a token.
    /// </summary>
    public class GoogleProfile
    {
        public string IdToken { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Birthday { get; set; }
        public string Gender { get; set; }
    }
}
