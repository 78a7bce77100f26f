namespace Shire.Core.Util.Apple
{
    /// <summary>
    /// The outcome of a Sign in with Apple, handed to the sign-in page; Error says why it failed.
    /// </summary>
    public class AppleResponse
    {
        /// <summary>The user's Apple identifier; empty when the sign-in failed.</summary>
        public string User { get; set; }

        public string Error { get; set; }
    }
}
