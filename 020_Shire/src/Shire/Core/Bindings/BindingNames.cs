namespace Shire.Core.Bindings
{
    /// <summary>
    /// Names used in bindings across Shire.
    /// </summary>
    public static class BindingNames
    {
        /// <summary>
        /// Common message binding. Used to set popup status text.
        /// </summary>
        public const string Message = "Message";

        /// <summary>
        /// Alert dialog message binding.
        /// </summary>
        public const string AlertMessage = "AlertMessage";
    }
}
