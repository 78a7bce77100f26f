/*
 * Shows the forgot-password screen. OnViewCreated fills every label from AppStrings and binds the
 * email field, buttons, loading overlay and error text to ForgotPasswordViewModel. The keyboard
 * action on the email field is attached in OnStart and detached in OnStop. When fired, it closes
 * the keyboard and sends the email only while NextEnabled is true.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin;
using Wolf.Core.ViewModels.Prelogin.Login;
using AlertDialog = Android.App.AlertDialog;
using Shire.Core.Interfaces;

namespace Wolf.Android.Views.Prelogin.Login
{
	public class ForgotPasswordView :
		   BaseFragment<ForgotPasswordViewModel>, IShowMessage, IMvxBindingContextOwner
	{
		JoinLoginEditTextView emailEditText;

		protected override int LayoutId => Resource.Layout.forgot_password;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			var titleText = view.FindViewById<FenrevioTextView>(Resource.Id.title);
			var subTitleText = view.FindViewById<FenrevioTextView>(Resource.Id.subtitle);
			var errorText = view.FindViewById<FenrevioTextView>(Resource.Id.error_message);
			var emailEditTextWrapper = view.FindViewById<TextInputLayout>(Resource.Id.emailAddressEditTextContainer);
			// The `as` cast yields null if the layout's edit text is not a JoinLoginEditTextView,
			// and the ErrorText assignment below would then throw.
			emailEditText = emailEditTextWrapper.EditText as JoinLoginEditTextView;
			var cancelButton = view.FindViewById<TypefaceButton>(Resource.Id.CancelForgotPasswordButton);
			var okButton = view.FindViewById<TypefaceButton>(Resource.Id.nextButton);
			var buttonsLayoutLoadingView = view.FindViewById(Resource.Id.buttonsLayoutLoadingView);

			titleText.Text = AppStrings.forgot_password;
			subTitleText.Text = AppStrings.fenrevio_login_page_forgot_password_subtitle;
			errorText.Text = AppStrings.login_activity_forgot_password_failure;
			emailEditTextWrapper.Hint = AppStrings.email_hint;
			emailEditText.ErrorText = AppStrings.invalid_email_address;
			okButton.Text = AppStrings.next;
			cancelButton.Text = AppStrings.cancel;

			// One negating converter makes the email field disabled whenever ApiBusy is true.
			var notBooleanConverter = new NegateBoolValueConverter();

			var bindingSet = this.CreateBindingSet<ForgotPasswordView, ForgotPasswordViewModel>();

			bindingSet.Bind(emailEditText)
				.For(x => x.Text)
				.To(vm => vm.EmailAddress);

			bindingSet.Bind(emailEditText)
				.For(x => x.Enabled)
				.To(vm => vm.ApiBusy)
				.WithConversion(notBooleanConverter, null);

			bindingSet.Bind(emailEditText)
				.For(x => x.HasError)
				.To(vm => vm.HasError);

			bindingSet.Bind(cancelButton)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(cancelButton))
				.To(vm => vm.CloseViewModel);

			bindingSet.Bind(okButton)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(okButton))
				.To(vm => vm.SendEmail);

			bindingSet.Bind(okButton)
				.For(x => x.Enabled)
				.To(vm => vm.NextEnabled);

			// The string "Visibility" selects a registered converter by name.
			bindingSet.Bind(buttonsLayoutLoadingView)
				.For(x => x.Visibility)
				.To(vm => vm.ApiBusy)
				.WithConversion("Visibility", null);

			// The error text stays in the layout and is shown or hidden by alpha: 1 when HasError
			// is true, 0 otherwise. Its space therefore stays reserved.
			bindingSet.Bind(errorText)
				.For(x => x.Alpha)
				.To(vm => vm.HasError)
				.WithConversion(new BoolToFloatValueConverter(1, 0), null);

			bindingSet.Apply();
		}

		public override void OnStart()
		{
			base.OnStart();
			// The handler is attached only while the fragment is started. Pairing it with OnStop
			// keeps repeated start cycles from adding it twice.
			emailEditText.EditorAction += EmailEditText_EditorAction;
		}

		public override void OnStop()
		{
			base.OnStop();
			emailEditText.EditorAction -= EmailEditText_EditorAction;
		}

		void EmailEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			Activity.DismissKeyboard();

			// The keyboard is dismissed on every editor action. The send only happens when
			// NextEnabled is true, the same value that enables the OK button.
			if (ViewModel?.NextEnabled == true)
			{
				ViewModel?.SendEmail.SafeExecute();
			}
		}

		/// <summary>
		/// Empty override: this view releases nothing of its own.
		/// </summary>
		protected override void CleanUp()
		{
		}
	}
}
