/*
 * Builds the club-unit start screen, where the user either signs in with an account or continues
 * as a guest. SetupView looks up every child view, tints the background and styles the
 * create-account text, then calls InitializeBindings. InitializeBindings connects the views to the
 * view model: images and texts are filled once, and taps on the cards, buttons and link run
 * view-model commands. The view fields, the converter, the span and the string builder are kept so
 * that CleanUp can release them. CleanUp clears images and drawables, disposes each object, nulls
 * its field and calls the base cleanup last.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Spans;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin;
using MvvmCross.Platform.Converters;
using PorterDuff = Android.Graphics.PorterDuff;

namespace Wolf.Android.Views.Prelogin
{
    /// <summary>
    /// The listed configuration changes, including rotation, screen size and keyboard changes, are
    /// handled by the running activity instead of recreating it, so the views and bindings set up
    /// in SetupView stay in place.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme",
        ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.ScreenSize |
                               ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    [Platform(PlatformAttribute.FormFactorType.ClubUnit, typeof(ClubUnitAccountSelectionViewModel))]
    public class ClubUnitAccountSelectionView :
        BaseActivity<ClubUnitAccountSelectionViewModel>
    {
        Button loginButton;
        Button startButton;
        ImageView background;
        ImageView logo;
        ImageView loginIcon;
        ImageView guestIcon;
        AppCompatTextView tagline;
        AppCompatTextView loginTitle;
        AppCompatTextView guestTitle;
        AppCompatTextView createAccount;
        CardView loginCardView;
        CardView guestCardView;
        /// <summary>
        /// Created in InitializeBindings from the background view's context, shared by all four
        /// image bindings and disposed in CleanUp.
        /// </summary>
        StringToDrawableConverter stringToDrawableConverter;
       /// <summary>
       /// Created only when the create-account text contains the fenrevio string, so it can stay
       /// null.
       /// </summary>
       FenrevioCustomTypefaceSpan customTypefaceSpan;
        SpannableStringBuilder stringBuilder;


        protected override int LayoutResId => Resource.Layout.clubunit_account_selection_view;

        protected override void SetupView()
        {
            base.SetupView();
            
            background = FindViewById<ImageView>(Resource.Id.background);
            // SrcAtop draws the colour only over the image's own pixels, so transparent areas stay
            // clear; the fourth argument, 179 out of 255, is alpha, so the picture stays partly
            // visible under the tint.
            background.SetColorFilter(new global::Android.Graphics.Color(0,12,40,179), PorterDuff.Mode.SrcAtop);
            logo = FindViewById<ImageView>(Resource.Id.logo);
            tagline = FindViewById<AppCompatTextView>(Resource.Id.tagline);

            loginCardView = FindViewById<CardView>(Resource.Id.loggin_viewgroup);
            loginTitle = FindViewById<AppCompatTextView>(Resource.Id.login_title);
            loginIcon = FindViewById<ImageView>(Resource.Id.login_icon);
            loginButton = FindViewById<Button>(Resource.Id.login_button);

            guestCardView = FindViewById<CardView>(Resource.Id.guest_viewgroup);
            guestTitle = FindViewById<AppCompatTextView>(Resource.Id.guest_title);
            guestIcon = FindViewById<ImageView>(Resource.Id.guest_icon);
            startButton = FindViewById<Button>(Resource.Id.start_button);
            createAccount = FindViewById<AppCompatTextView>(Resource.Id.create_account);

 var createAccountString =
                AppStrings.create_your_fenrevio_account;
            // The builder is kept in a field because it becomes the create-account text and is
            // disposed in CleanUp.
            stringBuilder = new SpannableStringBuilder(createAccountString);
            // If the word is absent, the text shows the plain string with no span, and
            // customTypefaceSpan stays null.
            if (createAccountString.Contains(AppStrings.fenrevio))
            {
                // IndexOf finds only the first occurrence, so only that one is styled. Example: a
                // match at index 7 with a length of 8 gives an end index of 15, and the span
                // covers characters 7 to 14 because Android span ends are exclusive.
                var indexOfCreateAccountString = createAccountString.IndexOf(AppStrings.fenrevio);
                var endIndexOfCreateAccountString = indexOfCreateAccountString + AppStrings.fenrevio.Length;
              customTypefaceSpan = new FenrevioCustomTypefaceSpan(FenrevioTypeface.Type.cursive);
                // InclusiveInclusive extends the span over text inserted at either edge of the
                // range.
                stringBuilder.SetSpan(customTypefaceSpan,
                    indexOfCreateAccountString,
                    endIndexOfCreateAccountString,
                    SpanTypes.InclusiveInclusive
                );
            }

            createAccount.TextFormatted = stringBuilder;

            // Bindings are created last because they refer to the view fields assigned above;
            // binding any earlier would target null views.
            InitializeBindings();
        }

        void InitializeBindings()
        {
            var set = this.CreateBindingSet<ClubUnitAccountSelectionView, ClubUnitAccountSelectionViewModel>();

            // This must come after the background lookup in SetupView, because the converter takes
            // that view's context.
            stringToDrawableConverter = new StringToDrawableConverter(background.Context);

            //login
            set.Bind(background)
                .For("ImageViewFromResource")
                .To(vm => vm.BackgroundImageResourceName)
                .WithConversion(stringToDrawableConverter)
                .OneTime();

            // ImageViewFromResource is a named target binding, and the converter turns the view
            // model's resource-name string into a drawable. OneTime reads the value once, when the
            // set is applied, and ignores later changes.
            set.Bind(logo)
                .For("ImageViewFromResource")
                .To(vm => vm.LogoResourceName)
                .WithConversion(stringToDrawableConverter)
                .OneTime();

            set.Bind(tagline)
                .For(x => x.Text)
                .To(vm => vm.TagLine)
                .OneTime();



            // A tap anywhere on the login card runs the same LoginUser command as the login button
            // below, so both entry points share one action.
            set.Bind(loginCardView)
                .For(MvxBindingHelpers.ClickEvent(loginCardView))
                .To(vm => vm.LoginUser);

            set.Bind(loginTitle)
                .For(x => x.Text)
                .To(vm => vm.MyAccountString)
                .OneTime();

            set.Bind(loginIcon)
                .For("ImageViewFromResource")
                .To(vm => vm.LoginIconResourceName)
                .WithConversion(stringToDrawableConverter)
                .OneTime();

            set.Bind(loginButton)
                .For(x => x.Text)
                .To(vm => vm.LoginString).OneTime();

            set.Bind(loginButton)
                .For(MvxBindingHelpers.ClickEvent(loginButton))
                .To(vm => vm.LoginUser);

            //guest
            set.Bind(guestCardView)
                .For(MvxBindingHelpers.ClickEvent(guestCardView))
                .To(vm => vm.LoginAsGuest);

            set.Bind(guestTitle)
                .For(x => x.Text)
                .To(vm => vm.WorkoutString)
                .OneTime();

            set.Bind(guestIcon)
                .For("ImageViewFromResource")
                .To(vm => vm.GuestIconResourceName)
                .WithConversion(stringToDrawableConverter)
                .OneTime();

            set.Bind(startButton)
                .For(x => x.Text)
                .To(vm => vm.StartString).OneTime();

            // Like the guest card, the start button runs LoginAsGuest.
            set.Bind(startButton)
                .For(MvxBindingHelpers.ClickEvent(startButton))
                .To(vm => vm.LoginAsGuest);

            // The whole create-account text is clickable, not only the styled word.
            set.Bind(createAccount)
                .For(MvxBindingHelpers.ClickEvent(createAccount))
                .To(vm => vm.GoToJoin);

            // None of the bindings above take effect until Apply is called.
            set.Apply();
        }

        protected override void CleanUp()
        {
            // Each image is cleared before its view is disposed, so the view no longer holds the
            // drawable. The field is then nulled, so a second CleanUp call skips it.
            if (background != null)
            {
                background.SetImageDrawable(null);
                background.Dispose();
                background = null;
            }
            if (logo != null)
            {
                logo.SetImageDrawable(null);
                logo.Dispose();
                logo = null;
            }
            tagline?.Dispose();
            tagline = null;
            loginTitle?.Dispose();
            loginTitle = null;
            if (loginIcon != null)
            {
                loginIcon.SetImageDrawable(null);
                loginIcon.Dispose();
                loginIcon = null;
            }
            // The null-conditional covers a button that was never found. Its background drawable
            // is disposed and detached before the button itself.
            if (loginButton?.Background != null)
            {
                loginButton.Background.Dispose();
                loginButton.Background = null;
            }
            loginButton?.Dispose();
            loginButton = null;
            guestTitle?.Dispose();
            guestTitle = null;
            if (guestIcon != null)
            {
                guestIcon.SetImageDrawable(null);
                guestIcon.Dispose();
                guestIcon = null;
            }
            if (startButton?.Background != null)
            {
                startButton.Background.Dispose();
                startButton.Background = null;
            }
            startButton?.Dispose();
            startButton = null;
            // Card foregrounds are released the same way as button backgrounds.
            if (loginCardView?.Foreground != null)
            {
                loginCardView.Foreground.Dispose();
                loginCardView.Foreground = null;
            }
            loginCardView?.Dispose();
            loginCardView = null;
            if (guestCardView?.Foreground != null)
            {
                guestCardView.Foreground.Dispose();
                guestCardView.Foreground = null;
            }
            guestCardView?.Dispose();
            guestCardView = null;
            // createAccount is read with a null check here, like the other views.
            if (createAccount?.Background != null)
            {
                createAccount.Background.Dispose();
                createAccount.Background = null;
            }
            // The builder and the span are disposed before the text view that displays them.
            stringBuilder?.Dispose();
            stringBuilder = null;
            customTypefaceSpan?.Dispose();
            customTypefaceSpan=null;
            createAccount?.Dispose();
            createAccount = null;
            stringToDrawableConverter?.Dispose();
            stringToDrawableConverter = null;

            // Base cleanup runs only after every field in this class has been released.
            base.CleanUp();
        }
    }
}
