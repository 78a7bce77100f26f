/*
 * Carries the texts, up to five error tips and a retry callback that TryAgainViewModel reads when
 * its view is shown.
 */
using System;

namespace Wolf.Core.ViewModels.Dialogs.TryAgain
{
    public class TryAgainDialogInitializationData : BleDialogInitializationData
    {
        public string ErrorText { get; set; }
        public string ErrorSubText { get; set; }
        public string ButtonText { get; set; }
        public TryAgainError Error1 { get; set; }
        public TryAgainError Error2 { get; set; }
        public TryAgainError Error3 { get; set; }
        public TryAgainError Error4 { get; set; }
        public TryAgainError Error5 { get; set; }
        /// <summary>
        /// Invoked by TryAgainViewModel after it asks the dialog to close.
        /// </summary>
        public Action Retry { get; set; }
    }
}
