/*
 * Moves an input dialog's window to the top of the screen while the soft keyboard is showing and
 * back to the centre when it hides. A SoftKeyboardListener on the activity raises the appear and
 * disappear events, and tracking runs only between Enable and Disable. Dispose disables tracking
 * and unhooks the listener, after which Enable does nothing.
 */
using System;
using Android.App;
using Android.Views;

namespace Wolf.Android.Util
{
    /// <summary>
    /// Keeps an input dialog clear of the soft keyboard: while enabled, the dialog's window moves to the top of
    /// the screen when the keyboard appears and back to the centre when it goes.
    /// </summary>
    public class DialogFragmentPlacementKeyboardUtil : IDisposable
    {
        private readonly View contentView;
        private readonly Window window;
        private SoftKeyboardListener keyboardListener;
        /// <summary>
        /// This flag makes repeated Enable or Disable calls no-ops, so tracking is begun or ended
        /// only once per transition.
        /// </summary>
        private bool enabled;

        public DialogFragmentPlacementKeyboardUtil(Activity activity, View contentView, Window window)
        {
            this.contentView = contentView;
            this.window = window;
            keyboardListener = new SoftKeyboardListener(activity);
            keyboardListener.KeyboardDidAppear += OnKeyboardAppeared;
            keyboardListener.KeyboardDidDisappear += OnKeyboardDisappeared;
        }

        public void Enable()
        {
            if (enabled || keyboardListener == null)
                return;
            enabled = true;
            keyboardListener.BeginTrackKeyboard();
        }

        public void Disable()
        {
            if (!enabled || keyboardListener == null)
                return;
            enabled = false;
            keyboardListener.EndTrackKeyboard();
            // Disabling recentres the window even if the keyboard is still up, so the dialog is
            // not left pinned to the top.
            window?.SetGravity(GravityFlags.Center);
        }

        public void Dispose()
        {
            // Disable runs while the listener still exists, because it needs the listener to end
            // tracking.
            Disable();
            if (keyboardListener != null)
            {
                keyboardListener.KeyboardDidAppear -= OnKeyboardAppeared;
                keyboardListener.KeyboardDidDisappear -= OnKeyboardDisappeared;
                keyboardListener = null;
            }
        }

        private void OnKeyboardAppeared(object sender, EventArgs e)
        {
            window?.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal);
            // The content is laid out again so it reflects the window's new position.
            contentView?.RequestLayout();
        }

        private void OnKeyboardDisappeared(object sender, EventArgs e)
        {
            window?.SetGravity(GravityFlags.Center);
            contentView?.RequestLayout();
        }
    }
}
