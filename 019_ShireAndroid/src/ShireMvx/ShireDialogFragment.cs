/*
 * Hosts a dialog whose layout comes from the subclass's LayoutId and is inflated with MvvmCross
 * bindings, and keeps the attached ShireBaseViewModel's IsVisible flag in step with the fragment's
 * resume and pause. OnCreateView strips the dialog title, turns on cancel-on-outside-touch when
 * asked, and copies the host activity's system UI visibility when the host ShireActivity reports
 * its system UI removed. Cancelling the dialog runs the view model's CloseViewModel command.
 * OnDestroy clears bindings, calls the subclass CleanUp and disposes the view model once. It also
 * offers toast messages and a text prompt through IShowMessage.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Logger;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using Shire.Core.Interfaces;
using Shire.Core.ShireMvx;
using AndroidX.Fragment.App;
using AlertDialog = Android.App.AlertDialog;
using Object = Java.Lang.Object;

namespace Shire.Android.ShireMvx
{
    public abstract class ShireDialogFragment
        : MvxDialogFragment, IShowMessage
    {
        #region Properties

        protected abstract int LayoutId { get; }
        protected abstract void CleanUp();
		protected ShireBaseViewModel baseViewModel => ViewModel as ShireBaseViewModel;
		/// <summary>
		/// Getter is false whenever the view model is missing or is not a ShireBaseViewModel.
		/// Setter writes and traces only when the value actually changes, so repeated resumes or
		/// pauses do not set IsVisible again.
		/// </summary>
		protected bool Visibility
		{
			get => baseViewModel != null && baseViewModel.IsVisible;
		    set
		    {
		        if (baseViewModel != null && baseViewModel.IsVisible != value)
		        {
		            // Trace the actual subclass that is having the issue.
		            Log.Trace("Navigation", $"Setting dialog visibility to: {value} for: {GetType().FullName}");

                    baseViewModel.IsVisible = value;
                }
		    }
        }
        #endregion

        /// <summary>
        /// A tap outside the dialog cancels it (set before it is shown).
        /// </summary>
        public bool CancelOnBackgroundTap { get; set; }

        #region Privates

        private ShireActivity shireActivity;
        private View view;
        private bool isCleanedUp;
        #endregion

        #region IShowMessage
        public event EventHandler OnMessageShown;
        #endregion

        #region IMvxViewModel
        /// <summary>
        /// Assigns to the base only when a different instance arrives, so setting the same view
        /// model again is a no-op.
        /// </summary>
        public override IMvxViewModel ViewModel
        {
            get { return base.ViewModel; }
            set
            {
                if (base.ViewModel != value)
                {
                    base.ViewModel = value;
                }
            }
        }
		#endregion

		#region Lifecycle
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base result is discarded; the dialog's content is the layout inflated below, not
			// whatever the base produced.
			base.OnCreateView(inflater, container, savedInstanceState);
			Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
			// Read here, so CancelOnBackgroundTap has to be set before the view is created to have
			// any effect.
			if (CancelOnBackgroundTap)
			{
				Dialog.SetCanceledOnTouchOutside(true);
			}
			shireActivity = Activity as ShireActivity;
			if(shireActivity?.IsSystemUiRemoved() == true) 
			{
				// The dialog window is made non-focusable and given the activity's decor
				// SystemUiVisibility flags.
				Dialog.Window.SetFlags(WindowManagerFlags.NotFocusable, WindowManagerFlags.NotFocusable);
                Dialog.Window.DecorView.SystemUiVisibility = Activity.Window.DecorView.SystemUiVisibility;
            }
            

            // Inflated with a null parent because the dialog window, not a container, hosts the
            // view; the reference is kept so OnDestroyView can dispose it.
            view = this.BindingInflate(LayoutId, null);
            return view;
		}

        /// <summary>
        /// Empty virtual hook that subclasses may override to react to content changes.
        /// </summary>
        public virtual void DialogFragmentContentChanged(ShireFragment fragment)
        {

        }
        #endregion

        #region IShowMessage
        public virtual void ShowMessage(string message)
        {
            // Shows a long toast, then raises OnMessageShown 3500 ms later from a thread-pool task
            // rather than the caller's thread.
            Toast.MakeText(Activity.ApplicationContext, message, ToastLength.Long).Show();
            Task.Run(async () =>
            {
                await Task.Delay(3500);
                OnMessageShown?.Invoke(this, EventArgs.Empty);
            });
        }

        public void InputBox(string prompt, string title, string defaultValue, Action<string> action)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(title);
            builder.SetMessage(prompt);
            // Cancelable, so back or an outside tap closes the prompt without calling the action.
            builder.SetCancelable(true);

            EditText input = new EditText(Activity);
            // The 100 by 100 size is overwritten just below with MatchParent for both dimensions.
            ViewGroup.LayoutParams lp = new ViewGroup.LayoutParams(100, 100);
            lp.Height = ViewGroup.LayoutParams.MatchParent;
            lp.Width = ViewGroup.LayoutParams.MatchParent;

            input.SetPadding(20, 10, 20, 10);
            input.LayoutParameters = lp;
            input.Text = defaultValue;
            builder.SetView(input);
            builder.SetPositiveButton("OK", (sender, e) =>
            {
                // The action receives the edit box text as it is when OK is pressed; Cancel runs
                // nothing.
                action(input.Text);
            });

            builder.SetNegativeButton("Cancel", (sender, e) => { });
            builder.Create().Show();
        }
        #endregion
        /// <summary>
        /// Replaces the base handling; without a ShireBaseViewModel a cancel has no effect on any
        /// view model.
        /// </summary>
        public override void OnCancel(global::Android.Content.IDialogInterface dialog)
        {
            if (null == baseViewModel)
            {
                return;
            }

            baseViewModel.CloseViewModel.Execute();
        }

        public override void OnResume()
	    {
            base.OnResume();
            // Visibility is set first so OnAfterViewShown sees IsVisible as true.
            Visibility = true;            
            baseViewModel?.OnAfterViewShown();
        }

        public override void OnPause()
        {
            base.OnPause();
            Visibility = false;
        }

        public sealed override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                // Dismiss can throw IllegalStateException once the host activity is gone; that
                // case is only traced so view teardown still runs.
                Dismiss();
            }
            catch (Java.Lang.IllegalStateException)
            {
                Log.Trace("MvxTrace", "Activity for Fragment was destroyed before fragment was destroyed.");
            }
			view?.Dispose();
            view = null;
        }

        public sealed override void OnDestroy()
        {
            base.OnDestroy();
            // The isCleanedUp guard makes any later call a no-op, so CleanUp and view model
            // disposal happen at most once.
            if (isCleanedUp)
            {
                return;
            }
            BindingContext?.ClearAllBindings();
            // Subclass CleanUp runs after bindings are cleared but while ViewModel is still set,
            // then the view model is disposed and the references dropped.
            CleanUp();
            isCleanedUp = true;
            baseViewModel?.Dispose();
            ViewModel = null;
            shireActivity = null;
        }

		/// <summary>
		/// Sealed and only forwards to the base, so subclasses cannot change disposal.
		/// </summary>
		protected sealed override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
