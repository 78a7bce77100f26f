using System;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Describes a native dialog that the web page asks the app to open.
    /// </summary>
    public class OpenNativeDialogEventArgs : EventArgs
    {
        public const string DefaultAction = "OK";

        public string Title { get; set; }
        public string Message { get; set; }
        public string InputPlaceholder { get; set; }
        public bool Cancelable { get; set; }
        public bool ShowDialogInput { get; set; }

        private string[] _actions;

        /// <summary>
        /// The web context will handle calls to open a dialog in a special way. It will continue with input as normal,
        /// but in the back of the native code, the workout logic will handle the input to a single button dialog.
        /// If you add multiple buttons, workout logic may be triggered at the incorrect time, or for the wrong
        /// button.
        /// </summary>
        public string[] Actions { get => _actions == null ? (_actions = new[] { DefaultAction }) : _actions; set => _actions = value; }
    }

    public class OpenNativeDialogMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string InputPlaceholder { get; set; }
        public bool Cancelable { get; set; }
        public string[] Actions { get; set; }
    }

    /// <summary>
    /// Result sent back to the page; the default has no action and empty text, never null.
    /// </summary>
    public class OpenNativeDialogResponse
    {
        public OpenNativeDialogResponse()
        {
            Action = "";
            SendDialogInput = false;
            TextInput = "";
        }

        public OpenNativeDialogResponse(string action, bool sendDialogInput, string textInput)
        {
            Action = action;
            SendDialogInput = sendDialogInput;
            TextInput = textInput;
        }

        public string Action { get; set; }
        public bool SendDialogInput { get; set; }
        public string TextInput { get; set; }
    }
}
