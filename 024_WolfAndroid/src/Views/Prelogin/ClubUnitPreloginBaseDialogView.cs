/*
 * Serves as the base for full-screen prelogin dialogs. OnViewCreated finds the background, close
 * button, logo and loading overlay, SetupBindings wires them to the view model, and CleanUp
 * releases them. SetupBindings reads logo.Context, so the logo must already have been found when
 * it runs. OnResume stretches the dialog window and calls the overridable ShowKeyboard hook.
 * OnDismiss hides the keyboard before base dismissal.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Android.Views.Dialogs.Tablet;
using Wolf.Core.ViewModels.Prelogin;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;

namespace Wolf.Android.Views.Prelogin
{
	/// <summary>
	/// TViewModel must derive from ClubUnitPreloginBaseDialogViewModel, which supplies
	/// CloseViewModel, LogoResource and Loading for the bindings below.
	/// </summary>
	public abstract class ClubUnitPreloginBaseDialogView<TView, TViewModel> : ClubTabletFullScreenDialogView<TView, TViewModel>
		where TView : BaseDialogFragment, IMvxBindingContextOwner
		where TViewModel : ClubUnitPreloginBaseDialogViewModel
	{
		protected ConstraintLayout backgroundView;
		protected ImageButton closeButton;
		protected ImageView logo;
		protected BlockedLoadingView loadingView;

		/// <summary>
		/// Kept as a field so CleanUp can dispose the converter created in SetupBindings.
		/// </summary>
		protected StringToDrawableConverter stringToDrawableConverter;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			backgroundView = view.FindViewById<ConstraintLayout>(Resource.Id.DialogFragmentBaseBackgroundId);
			closeButton = view.FindViewById<ImageButton>(Resource.Id.dialog_view_close_button);
			logo = view.FindViewById<ImageView>(Resource.Id.logo);
			loadingView = view.FindViewById<BlockedLoadingView>(Resource.Id.loadingView);
		}

		protected override void SetupBindings(MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet)
		{
			// Built from the logo's context, so a missing logo view makes this throw.
			stringToDrawableConverter = new StringToDrawableConverter(logo.Context);

			// Tapping the background and tapping the close button both run the same CloseViewModel
			// command.
			bindingSet.Bind(backgroundView)
				.For(MvxBindingHelpers.ClickEvent(backgroundView))
				.To(vm => vm.CloseViewModel);

			bindingSet.Bind(closeButton)
				.For(MvxBindingHelpers.ClickEvent(closeButton))
				.To(vm => vm.CloseViewModel);

			// The LogoResource string is turned into a drawable by the converter and applied
			// through the custom "ImageViewFromResource" target.
			bindingSet.Bind(logo)
				.For("ImageViewFromResource")
				.To(vm => vm.LogoResource)
				.WithConversion(stringToDrawableConverter, null);

			bindingSet.Bind(loadingView)
				.For(x => x.Visibility)
				.To(vm => vm.Loading)
				.WithConversion(new VisibilityGoneValueConverter(), null);
		}

		protected override void CleanUp()
		{
			// Base cleanup runs first. Each field is then disposed and nulled so later calls
			// cannot reach a released wrapper.
			base.CleanUp();

			backgroundView?.Dispose();
			backgroundView = null;

			// The button's foreground and background drawables are released before the button
			// wrapper itself.
			DisposeForegroundBackground(closeButton);
			closeButton?.SetImageDrawable(null);
			closeButton?.Dispose();
			closeButton = null;

			logo?.SetImageDrawable(null);
			logo?.Dispose();
			logo = null;

			loadingView?.Dispose();
			loadingView = null;

			stringToDrawableConverter?.Dispose();
			stringToDrawableConverter = null;
		}

		/// <summary>
		/// The view must be non-null. The Background check sits outside the try, so a null view is
		/// not swallowed there.
		/// </summary>
		protected void DisposeForegroundBackground(View view)
		{
			// SetBackgroundResource add a Drawable and add the ForegroundContainer as the callback.
			// Need to relase the Foreground because it has no callback.
			try
			{
				if (view.Foreground != null)
				{
					view.Foreground.Dispose();
					view.Foreground = null;
				}
			}
			catch (Java.Lang.NoSuchMethodError)
			{
				// Ignore if we are before API23 (Marshmallow)
			}
			// The background is released even when the foreground step was skipped on older API
			// levels.
			if (view.Background != null)
			{
				view.Background.Dispose();
				view.Background = null;
			}
		}

		public override void OnResume()
		{
			base.OnResume();

			// The attributes are read, set to MatchParent in both directions, and assigned back so
			// the window applies the full-screen size.
			var layoutParams = Dialog.Window.Attributes;
			layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
			layoutParams.Height = ViewGroup.LayoutParams.MatchParent;

			Dialog.Window.Attributes = layoutParams;

			// Runs on every resume. The base hook does nothing unless a subclass overrides it.
			ShowKeyboard();
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			// The keyboard is hidden before base.OnDismiss runs.
			HideKeyboard();
			base.OnDismiss(dialog);
		}

		protected virtual void ShowKeyboard()
		{

		}

		protected void ShowKeyboard(EditText editText)
		{
			// Post queues the work on the UI thread, so focus and the keyboard request happen
			// after the current pass. A null editText skips everything.
			editText?.Post(() =>
			{
				editText?.RequestFocus();

				var imm = GetInputMethod(editText);
				// The Implicit flag asks for the keyboard as a non-forced request.
				imm?.ShowSoftInput(editText, ShowFlags.Implicit);
			});
		}

		protected virtual void HideKeyboard()
		{
			// Needs View to be non-null, since both the context and the window token come from it.
			var inputManager = (InputMethodManager)View.Context.GetSystemService(global::Android.Content.Context.InputMethodService);
			CloseKeyboard(inputManager);
		}

		protected void CloseKeyboard(InputMethodManager inputManager)
		{
			inputManager?.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);
		}

		protected InputMethodManager GetInputMethod(View view)
		{
			// Returns null when the view, its context or the service lookup yields nothing.
			return view?.Context?.GetSystemService(global::Android.Content.Context.InputMethodService) as InputMethodManager;
		}
	}
}
