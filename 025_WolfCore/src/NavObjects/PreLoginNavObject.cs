namespace Wolf.Core.NavObjects
{
    /// <summary>
    /// NaviagationObject for PreLogin dialog.
    /// </summary>
    public class PreLoginNavObject
    {
        /// <summary>
        /// Fields passed to the PreLogin dialog when navigating there.
        /// </summary>
        public string UserName { get; set; }
        public bool AllowCancel { get; set; }

        /// <summary>
        /// Open on the sign-in page (the login override takes the request to the onboarding web
        /// view, whose navigation reads the same name; on a built-in the pre-login pages open their login).
        /// </summary>
        public bool ShowLogin { get; set; }
    }
}
