using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace Wolf.Android.Controls.DrawMap
{
    /// <summary>
    /// The route-drawing search field: its text (kept with the cursor at its end when the view
    /// model sets it), the suggestion tapped (ItemClick runs with its prediction), and the
    /// keyboard's Enter and Search keys as events.
    /// </summary>
    public class DrawMapAutoComplete : AutoCompleteTextView
    {
        public event EventHandler OnEnterClickedEvent;
        public event EventHandler SearchComplete;
        public event EventHandler TextWithCursorHackChanged;

        /// <summary>
        /// Runs with the tapped suggestion's prediction.
        /// </summary>
        public new ICommand ItemClick { get; set; }

        public DrawMapAutoComplete(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Init(); }
        public DrawMapAutoComplete(Context context) : base(context) { Init(); }
        public DrawMapAutoComplete(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }

        /// <summary>
        /// Setting Text moves the cursor to the start; this puts it back at the end.
        /// </summary>
        public string TextWithCursorHack
        {
            get => Text;
            set
            {
                if (Text == value)
                {
                    return;
                }

                Text = value ?? string.Empty;
                SetSelection(Text.Length);
            }
        }

        private void Init()
        {
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// The search box is shown: taps on suggestions and the keyboard's keys reach the view model.
        /// </summary>
        public void OnShown()
        {
            OnHidden();
            base.ItemClick += OnSuggestionClicked;
            EditorAction += OnEditorAction;
        }

        /// <summary>
        /// The search box is hidden: no suggestion or key reaches the view model.
        /// </summary>
        public void OnHidden()
        {
            base.ItemClick -= OnSuggestionClicked;
            EditorAction -= OnEditorAction;
        }

        private void OnTextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            TextWithCursorHackChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSuggestionClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = Adapter?.GetItem(e.Position) as LocationResultsJavaObj;
            if (item != null && ItemClick?.CanExecute(item.Results) == true)
            {
                ItemClick.Execute(item.Results);
            }
        }

        private void OnEditorAction(object sender, EditorActionEventArgs e)
        {
            switch (e.ActionId)
            {
                case ImeAction.Search:
                    SearchComplete?.Invoke(this, EventArgs.Empty);
                    break;
                case ImeAction.Done:
                case ImeAction.Go:
                    OnEnterClickedEvent?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }
    }
}
