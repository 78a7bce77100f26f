/*
 * Messenger message that reports whether a console issue ended resolved or cancelled. The sender
 * goes to the MvxMessage base and the outcome is kept in Status.
 */
namespace Wolf.Core.ViewModels.PreWorkout
{
    using fenreVio.Api.DataObjects;
    using MvvmCross.Core.ViewModels;
    using Plugin.Connectivity.Abstractions;
    using Pelrenia.Core;
    using Pelrenia.Core.Console;
    using Wolf.Core.Services;
    using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
    using Wolf.Core.Resources;
    using Shire.Core.ShireMvx;
    using fenreVio.Logger;


    public class ResolvedConsoleMessage : MvvmCross.Plugins.Messenger.MvxMessage
    {
        public enum Resolution
        {
            Cancelled,
            Resolved
        }

        /// <summary>
        /// Set once by the constructor and read-only afterwards.
        /// </summary>
        public Resolution Status { get; }

        public ResolvedConsoleMessage(object sender, Resolution status) : base(sender)
        {
            Status = status;
        }
    }
}
