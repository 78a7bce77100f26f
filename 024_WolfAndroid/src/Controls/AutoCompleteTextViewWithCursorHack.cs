using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// An autocomplete field whose text a binding can set without the cursor jumping back to the start
    /// (TextWithCursorHack keeps it at the end of the new text), and which reports the Enter / search key
    /// (OnEnterClickedEvent, the "SearchComplete" binding's trigger).
    /// </summary>
    public class AutoCompleteTextViewWithCursorHack : AutoCompleteTextView
    {
        public event EventHandler OnEnterClickedEvent;

        public AutoCompleteTextViewWithCursorHack(Context context) : base(context)
        {
            Init();
        }

        public AutoCompleteTextViewWithCursorHack(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        protected AutoCompleteTextViewWithCursorHack(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The text, set only when it differs (so a two-way binding does not loop), with the cursor put at its end.
        /// </summary>
        public string TextWithCursorHack
        {
            get => Text;
            set
            {
                if (string.Equals(Text ?? string.Empty, value ?? string.Empty, StringComparison.Ordinal))
                    return;

                Text = value;
                SetSelection(Text?.Length ?? 0);
            }
        }

        private void Init()
        {
            EditorAction += OnEditorActionRaised;
        }

        private void OnEditorActionRaised(object sender, EditorActionEventArgs e)
        {
            // Done, Go, Search and the hardware Enter key all mean "search what was typed".
            if (e.ActionId == ImeAction.Done || e.ActionId == ImeAction.Go || e.ActionId == ImeAction.Search || e.Event?.KeyCode == global::Android.Views.Keycode.Enter)
            {
                OnEnterClickedEvent?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
    }
}
