using System;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Data needed to initialize the base BleConnectViewModel
    /// </summary>
    public class BleDialogInitializationData
    {
        /// <summary>
        /// True if the dialog can close, and false if the dialog cannot close.
        /// </summary>
        public bool CanClose { get; set; }
        /// <summary>
        /// The BLE target device to connect to
        /// </summary>
        public Guid TargetDeviceGuid { get; set; }
        /// <summary>
        /// True if we are onboarding, false if not.
        /// </summary>
        public bool IsOnboarding { get; set; }
        /// <summary>
        /// The action to perform if this BLE dialog finishes but an update is available
        /// </summary>
        public Action OnFinishedUpdateAvailable { get; set; }
        /// <summary>
        /// The action to perform if this BLE dialog finishes.
        /// </summary>
        public Action OnFinished { get; set; }
        /// <summary>
        /// the action to perform if we dismiss this BLE dialog.
        /// </summary>
        public Action OnDismiss { get; set; }
        /// <summary>
        /// True if the dialog closes before OnDismiss runs (BaseBleDialogViewModel.DoDismiss).
        /// </summary>
        public bool CloseOnDismiss { get; set; }

        /// <summary>
        /// The email of the account being set up while pairing during onboarding.
        /// </summary>
        public string Email { get; set; }
    }
}
