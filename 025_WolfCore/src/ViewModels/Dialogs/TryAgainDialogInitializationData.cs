/*
 * Carries a retry dialog's texts, up to five tip entries and a retry callback. TryAgainViewModel
 * reads each one and uses a default for any that is null.
 */
using System;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs.TryAgain;

namespace Wolf.Core.ViewModels.Dialogs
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
        /// Invoked after the dialog closes when the retry button is tapped.
        /// </summary>
        public Action Retry { get; set; }
    }
}
