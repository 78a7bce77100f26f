using MvvmCross.Plugins.Messenger;

namespace Wolf.Core
{
    /// <summary>
    /// Message to display a toast to the user.
    /// </summary>
    public class ToastMessage : MvxMessage
    {
        /// <summary>
        /// Message text shown in the toast, exactly as given.
        /// </summary>
        public string Text { get; }

        public ToastMessage(object sender, string text) : base(sender)
        {
            Text = text;
        }
    }
}
