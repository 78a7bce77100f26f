using System;
using Android.Content;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The text field of the sign-in, forgot-password, promo-code and account-deletion forms: shows ErrorText while
    /// HasError is set, hides its text while SecureTextEntry is set, and raises DrawableRightClick when the icon at
    /// its right end (the show/hide-password eye) is tapped.
    /// </summary>
    [Register("wolf.android.controls.JoinLoginEditTextView")]
    public class JoinLoginEditTextView : FenrevioEditTextView
    {
        private bool hasError;
        private bool secureTextEntry;

        public JoinLoginEditTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public JoinLoginEditTextView(Context context) : base(context)
        {
            Touch += OnTouch;
        }

        public JoinLoginEditTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Touch += OnTouch;
        }

        public event EventHandler DrawableRightClick;

        public string ErrorText { get; set; }

        public bool HasError
        {
            get => hasError;
            set
            {
                hasError = value;
                Error = value ? ErrorText : null;
            }
        }

        public bool SecureTextEntry
        {
            get => secureTextEntry;
            set
            {
                secureTextEntry = value;
                TransformationMethod = value ? PasswordTransformationMethod.Instance : null;
            }
        }

        private void OnTouch(object sender, TouchEventArgs e)
        {
            // The right-hand icon fills the last square of the one-line field.
            if (e.Event.Action == MotionEventActions.Up && DrawableRightClick != null && e.Event.GetX() >= Width - Height)
            {
                DrawableRightClick(this, EventArgs.Empty);
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }
    }
}
