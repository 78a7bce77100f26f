/*
 * Builds a label above an EditText in code, and keeps the label's starting colour so the error
 * colour can be undone. Setup configures the entry and links it to the next one. Any change to the
 * text clears the error colour.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// A text field with its label above it. Set up with the entry that follows it, the keyboard's Next key moves
    /// there; the last entry's key is Done. An error shows the label in red.
    /// </summary>
    [Register("wolf.android.controls.LabelledTextEntry")]
    public class LabelledTextEntry : LinearLayout
    {
        private TextView label;
        private EditText entry;
        private Color labelColor;

        public LabelledTextEntry(Context context) : base(context)
        {
            Initialize(context);
        }

        public LabelledTextEntry(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// When created from a Java peer, no children exist. Setup, SetText and ShowError all need
        /// the views that Initialize creates.
        /// </summary>
        protected LabelledTextEntry(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Text => entry?.Text;

        /// <summary>
        /// Call this once per entry, because each call adds another EditorAction handler.
        /// </summary>
        public void Setup(LabelledTextEntry next, string labelText, string hint, string text = null, InputTypes inputType = InputTypes.ClassText)
        {
            label.Text = labelText;
            entry.Hint = hint;
            entry.InputType = inputType;
            entry.ImeOptions = next != null ? ImeAction.Next : ImeAction.Done;
            entry.EditorAction += (sender, e) =>
            {
                // An action left unhandled falls through to the EditText's default behaviour, such
                // as Done closing the keyboard.
                e.Handled = false;
                // The action counts as handled only if focus actually moved to the next entry.
                if (e.ActionId == ImeAction.Next && next != null)
                    e.Handled = next.entry.RequestFocus();
            };
            // Setting the text fires TextChanged, which also resets the label to its normal
            // colour.
            SetText(text);
        }

        public void SetText(string text)
        {
            entry.Text = text ?? string.Empty;
        }

        public void ShowError(bool show)
        {
            label.SetTextColor(show ? Color.Red : labelColor);
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            label = new TextView(context);
            // The colour is captured before any error is shown, so ShowError(false) restores the
            // original.
            labelColor = new Color(label.CurrentTextColor);
            entry = new EditText(context);
            entry.TextChanged += (sender, e) => ShowError(false);
            AddView(label);
            AddView(entry);
        }
    }
}
