namespace Shire.Core.Util.Apple
{
    /// <summary>
    /// The outcome of a Sign in with Apple, handed to the sign-in page; Error says why it failed.
    /// </summary>
    public class AppleResponse
    {
        public string Error { get; set; }
    }
}
