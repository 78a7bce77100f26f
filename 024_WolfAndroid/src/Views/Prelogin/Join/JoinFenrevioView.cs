/*
 * Builds the first step of the join page from a fragment layout. Its texts come from AppStrings,
 * and one binding set links the e-mail field, the field's error state, the next button, the
 * loading view and, on built-in setups, the Facebook button to the view model. Pressing the
 * keyboard's action key on the e-mail field runs the same continue command as the button. The
 * third-party login service is bound in OnViewCreated and then receives the fragment's activity
 * results.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin.Join;

namespace Wolf.Android.Views.Prelogin.Join
{
    /// <summary>
    /// Join page of the pre-login pages: the e-mail of the new account, checked before the user details, with a
    /// Facebook join button on built-in setups.
    /// </summary>
    public class JoinFenrevioView : BaseFragment<JoinFenrevioViewModel>
    {
        AndroidThirdPartyLoginService loginService;
        JoinLoginEditTextView emailEditText;

        protected override int LayoutId => Resource.Layout.view_join_fenrevio;

        public override void OnStart()
        {
            base.OnStart();
            // emailEditText is assigned in OnViewCreated, which the fragment lifecycle runs before
            // OnStart, so it is set by now. Pairing this with the removal in OnStop keeps exactly
            // one handler attached per start.
            emailEditText.EditorAction += EditTextView_EditorAction;
        }

        public override void OnStop()
        {
            base.OnStop();
            emailEditText.EditorAction -= EditTextView_EditorAction;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // As on the login page, the service is bound to this fragment, which sends it activity results.
            loginService = ViewModel.ThirdPartyLoginService as AndroidThirdPartyLoginService;
            loginService.Initialize(this);

            var titleText = View.FindViewById<FenrevioTextView>(Resource.Id.title);
            titleText.Text = AppStrings.join;

            var subTitleText = View.FindViewById<FenrevioTextView>(Resource.Id.subtitle);
            subTitleText.Text = AppStrings.create_your_fenrevio_account;

            var emailEditTextWrapper = View.FindViewById<TextInputLayout>(Resource.Id.emailAddressEditTextContainer);
            emailEditTextWrapper.Hint = AppStrings.email_hint;
            emailEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.emailEditText);

            var loadingView = View.FindViewById(Resource.Id.buttonsLayoutLoadingView);

            var nextButton = View.FindViewById<TypefaceButton>(Resource.Id.nextButton);
            nextButton.Text = AppStrings.registration_continue;

            var bindingSet = this.CreateBindingSet<JoinFenrevioView, JoinFenrevioViewModel>();

            var facebookJoinButton = View.FindViewById<BasicImageView>(Resource.Id.FacebookJoinButton);
            // Only built-in setups offer the Facebook join.
            if (ViewModel.IsBuiltIn)
            {
                bindingSet.Bind(facebookJoinButton)
                    .For(MvxBindingHelpers.ClickEvent(facebookJoinButton))
                    .To(x => x.FacebookJoin);
            }
            else
                facebookJoinButton.Visibility = ViewStates.Invisible;

            bindingSet.Bind(emailEditText)
                .For(x => x.Text)
                .To(x => x.EmailText)
                .TwoWay();

            // The field shows the view model's message, which is set before its error flag.
            bindingSet.Bind(emailEditText)
                .For(x => x.ErrorText)
                .To(x => x.ErrorMessage)
                .OneWay();

            bindingSet.Bind(emailEditText)
                .For(x => x.HasError)
                .To(x => x.EmailError);

            // ErrorMessage also feeds the fragment's own Message property, so the same text
            // reaches both the field and the page.
            bindingSet.Bind(this)
                .For("Message")
                .To(x => x.ErrorMessage)
                .OneWay();

            // The same command also runs from the keyboard's action key, through
            // EditTextView_EditorAction.
            bindingSet.Bind(nextButton)
                .For(MvxBindingHelpers.ClickEvent(nextButton))
                .To(x => x.TryContinueToNext);

            // The Visibility converter turns IsLoading into a view state: true shows the loading
            // view, false hides it.
            bindingSet.Bind(loadingView)
                .For(x => x.Visibility)
                .To(x => x.IsLoading)
                .WithConversion("Visibility", null);

            bindingSet.Apply();
        }

        /// <summary>
        /// Results of activities that the login service starts come back to this fragment, and are
        /// passed on so the third-party join can finish.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            loginService.OnResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Any editor action on the e-mail field triggers this, whatever its action id. It hides
        /// the keyboard and tries to continue, just as the next button does.
        /// </summary>
        void EditTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            Activity.DismissKeyboard();
            ViewModel.TryContinueToNext.SafeExecute();
        }

        /// <summary>
        /// Nothing is released here, because the only event handler is already removed in OnStop.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
