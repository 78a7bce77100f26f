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
    }
}
