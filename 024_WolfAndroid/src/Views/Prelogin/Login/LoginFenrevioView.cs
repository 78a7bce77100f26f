/*
 * Shows the login screen. OnViewCreated takes the view model's third-party login service as the
 * Android implementation and initializes it with this fragment. It then sets labels and binds the
 * email, password, forgot-password link, Facebook button, next button, error message and loading
 * overlay. Activity results go to that service, so OnViewCreated must have run first. The password
 * field's keyboard action, attached only between OnStart and OnStop, closes the keyboard and runs
 * LoginToFenrevio.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.TextField;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin.Login;
using static MvvmCross.Binding.BindingContext.MvxBindingContextOwnerExtensions;
using AlertDialog = Android.App.AlertDialog;

namespace Wolf.Android.Views.Prelogin.Login
{
    public class LoginFenrevioView : BaseFragment<LoginFenrevioViewModel>
    {
        /// <summary>
        /// Stored so OnActivityResult can hand results back to the same service this fragment
        /// initialized.
        /// </summary>
        AndroidThirdPartyLoginService loginService;
        JoinLoginEditTextView passwordEditText;
        JoinLoginEditTextView emailEditText;

        protected override int LayoutId => Resource.Layout.view_login_fenrevio;

        public override void OnStart()
        {
            base.OnStart();
            // Only the password field gets an editor action. The email field has none.
            passwordEditText.EditorAction += EditTextView_EditorAction;
        }

        public override void OnStop()
        {
            base.OnStop();
            passwordEditText.EditorAction -= EditTextView_EditorAction;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            var viewModel = ViewModel;

            // The `as` cast gives null for any other service type, and the Initialize call would
            // then throw.
            loginService = ViewModel.ThirdPartyLoginService as AndroidThirdPartyLoginService;
            loginService.Initialize(this);

            // Views are looked up through the fragment's View property rather than the view
            // parameter.
            var titleText = View.FindViewById<FenrevioTextView>(Resource.Id.title);
            titleText.Text = AppStrings.log_in;

            var subTitleText = View.FindViewById<FenrevioTextView>(Resource.Id.subtitle);
            subTitleText.Text = AppStrings.log_in_subtitle;

            var emailEditTextWrapper = View.FindViewById<TextInputLayout>(Resource.Id.emailAddressEditTextContainer);
            emailEditTextWrapper.Hint = AppStrings.login_hint;
            emailEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.usernameEditText);
            emailEditText.ErrorText = AppStrings.invalid_login;

            var passwordEditTextWrapper = View.FindViewById<TextInputLayout>(Resource.Id.loginEditTextContainer);
            passwordEditTextWrapper.Hint = AppStrings.fenrevio_login_page_password_hint;
            passwordEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.loginEditText);
            passwordEditText.ErrorText = AppStrings.fenrevio_login_page_password_error;

            var forgotPasswordLink = View.FindViewById<FenrevioTextView>(Resource.Id.ForgotPasswordLink);
            var loadingView = View.FindViewById(Resource.Id.buttonsLayoutLoadingView);

            // The forgot-password link is styled with FenrevioBlue and given the
            // ShowForgotPasswordLink command. Its click is also bound below.
            Shire.Android.FenrevioLinkText.SetLinkText(viewModel.ShowForgotPasswordLink,
                                   forgotPasswordLink,
                                   Colors.FenrevioBlue,
                                   AppStrings.forgot_password,
                                   0, -1, false);

            var nextButton = View.FindViewById<TypefaceButton>(Resource.Id.nextButton);
            nextButton.Text = AppStrings.next;


            var bindingSet = this.CreateBindingSet<LoginFenrevioView, LoginFenrevioViewModel>();

            // thirdPartyLogin
            var facebookLoginButton = View.FindViewById<BasicImageView>(Resource.Id.FacebookLoginButton);
            // A Facebook login is wired only when IsBuiltIn is true. Otherwise the button is made
            // Invisible, which keeps its space in the layout, unlike Gone.
            if (ViewModel.IsBuiltIn)
            {
                bindingSet.Bind(facebookLoginButton)
                .For(MvxBindingHelpers.ClickEvent(facebookLoginButton))
                .To(x => x.FacebookLoginToFenreVio);

                // Visibility follows NeedsThirdPartyLinking through an inverted
                // VisibilityGoneValueConverter.
                bindingSet.Bind(facebookLoginButton)
                .For(x => x.Visibility)
                .To(x => x.NeedsThirdPartyLinking)
                .WithConversion(new VisibilityGoneValueConverter(invert: true), null);
            }
            else
                facebookLoginButton.Visibility = ViewStates.Invisible;

            bindingSet.Bind(forgotPasswordLink)
                            .For(MvxBindingHelpers.ClickEvent(forgotPasswordLink))
                            .To(x => x.ShowForgotPasswordLink);


            bindingSet.Bind(passwordEditText)
                .For(x => x.Text)
                .To(x => x.Password);

            // Tapping the field's right drawable runs TogglePasswordVisibility. The next binding
            // keeps SecureTextEntry in step with PasswordIsHidden.
            bindingSet.Bind(passwordEditText)
               .For("DrawableRightClick")
               .To(x => x.TogglePasswordVisibility);

            bindingSet.Bind(passwordEditText)
            .For(x => x.SecureTextEntry)
            .To(x => x.PasswordIsHidden);

            bindingSet.Bind(passwordEditText)
                .For(x => x.HasError)
                .To(x => x.PasswordError);

            // The next button runs LoginToFenrevio and is enabled only while LoginButtonEnabled is
            // true.
            bindingSet.Bind(nextButton)
                            .For(MvxBindingHelpers.ClickEvent(nextButton))
                            .To(x => x.LoginToFenrevio);
            bindingSet.Bind(nextButton)
                            .For(x => x.Enabled)
                            .To(x => x.LoginButtonEnabled);

            // The email text is bound explicitly TwoWay, while the password text uses the
            // binding's default mode.
            bindingSet.Bind(emailEditText)
                .For(x => x.Text)
                .To(x => x.Email)
                .TwoWay();

            bindingSet.Bind(emailEditText)
                .For(x => x.HasError)
                .To(x => x.EmailError);

            // ErrorMessage is pushed one way into this fragment's "Message" target. The view never
            // writes it back.
            bindingSet.Bind(this)
                .For("Message")
                .To(x => x.ErrorMessage)
                .OneWay();

            // ShowLoadingOverlay drives the overlay through the converter registered as
            // "Visibility".
            bindingSet.Bind(loadingView)
                .For(x => x.Visibility)
                .To(x => x.ShowLoadingOverlay)
                .WithConversion("Visibility", null);

            bindingSet.Apply();
        }

        /// <summary>
        /// The base handler runs first, then the result goes to the login service. This relies on
        /// OnViewCreated having set loginService.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            loginService.OnResult(requestCode, resultCode, data);
        }

        void EditTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            Activity.DismissKeyboard();
            // SafeExecute runs the login command through the extension's guarded execute.
            ViewModel.LoginToFenrevio.SafeExecute();
        }

        /// <summary>
        /// Empty override: nothing extra is released here.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
