/*
 * A confirmation dialog for enabling demo mode. It offers two radio choices, NorraNex and
 * PritaRix, plus a cancel button and a confirm button that is shown in either an active or a
 * disabled form. OnCreateView may inflate the layout under a fragment theme taken from
 * IAndroidThemeService. That theme wrapper later supplies the title bar's colour. SetBindings
 * connects the title, message, radio buttons and buttons to the view model, and CleanUp disposes
 * the views and the wrapper it holds.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Services.Theme;
using Wolf.Android.Spans;
using Wolf.Android.Views.Dialogs;
using Wolf.Core.DemoMode.RetailDemoMode2.ViewModels;
using Wolf.Core.Services.Theming;

namespace Wolf.Android.RetailDemo.Views
{
    public class EnableDemoModeDialogView : BaseDialogConfirmationView<EnableDemoModeDialogViewModel>
    {
        private LinearLayout dialogContentWrapper;
        private LinearLayout titleLayout;
        /// <summary>
        /// Kept from OnCreateView so that GetTitleLayoutColor can read the fragment theme's
        /// attributes; it stays null when no theme applies.
        /// </summary>
        private ContextThemeWrapper contextThemeWrapper;
        private RadioButton norraNexRadioButton;
        private RadioButton pritaRixRadioButton;
        private FenrevioTextView disabledOkButton;

        /// <summary>
        /// Empty because the title and message text come from the TitleText and MessageText
        /// bindings instead.
        /// </summary>
        protected override string Description => string.Empty;

        protected override int LayoutId => Resource.Layout.dialog_enable_demo_mode;

        protected override string Title => string.Empty;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // themeId stays null when no IAndroidThemeService is registered, and then the layout
            // is inflated with the original inflater.
            int? themeId = null;

            if (Mvx.TryResolve(out IAndroidThemeService themeService))
            {
                themeId = themeService.GetStyleForFragment(this);
            }

            // The window background is made transparent, so only the inflated layout's own
            // background shows.
            Dialog.Window?.SetBackgroundDrawableResource(Resource.Color.transparent);

            if (!themeId.HasValue)
            {
                return base.OnCreateView(inflater, container, savedInstanceState);
            }

            contextThemeWrapper = new ContextThemeWrapper(Activity, themeId.Value);

            // The cloned inflater applies the fragment theme to every view it inflates, without
            // changing the activity's theme.
            var localInflater = inflater.CloneInContext(contextThemeWrapper);

            return base.OnCreateView(localInflater, container, savedInstanceState);
        }

        protected override void SetBindings(View view)
        {
            titleLayout = view.FindViewById<LinearLayout>(Resource.Id.dialog_title_layout);
            dialogContentWrapper = view.FindViewById<LinearLayout>(Resource.Id.dialog_content_wrapper);

            // SetBindings relies on contextThemeWrapper from OnCreateView; without it the title
            // colour falls back to the default blue.
            titleLayout?.SetBackgroundColor(GetTitleLayoutColor());
            
            norraNexRadioButton = view.FindViewById<RadioButton>(Resource.Id.radio_norranex);
            pritaRixRadioButton = view.FindViewById<RadioButton>(Resource.Id.radio_pritarix);

            disabledOkButton = view.FindViewById<FenrevioTextView>(Resource.Id.dialog_confirm_button_disabled);
            
            var bindingContent = this.CreateBindingSet<EnableDemoModeDialogView, EnableDemoModeDialogViewModel>();

            bindingContent.Bind(TitleView)
                .For(v => v.Text)
                .To(vm => vm.TitleText);

            bindingContent.Bind(DescriptionView)
                .For(v => v.Text)
                .To(vm => vm.MessageText);

            // A click runs the command, while Checked is bound OneWay. The button's checked state
            // therefore follows NorraNexEnabled and is never written back; the same holds for
            // PritaRix below.
            bindingContent.Bind(norraNexRadioButton)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(norraNexRadioButton))
                .To(vm => vm.EnableNorraNexCommand);

            bindingContent.Bind(norraNexRadioButton)
                .For(v => v.Checked)
                .To(vm => vm.NorraNexEnabled)
                .OneWay();

            bindingContent.Bind(pritaRixRadioButton)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(pritaRixRadioButton))
                .To(vm => vm.EnablePritaRixCommand);

            bindingContent.Bind(pritaRixRadioButton)
                .For(v => v.Checked)
                .To(vm => vm.PritaRixEnabled)
                .OneWay();


            bindingContent.Bind(CancelBtn)
                .For(v => v.Text)
                .To(vm => vm.CancelButtonText);

            bindingContent.Bind(CancelBtn)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(CancelBtn))
                .To(vm => vm.CancelCommand);

            // The two visibility converters are built with opposite flags, so OkBtn and
            // disabledOkButton change visibility in opposite directions as EnabledOkBtn changes.
            // Both show ConfirmButtonText, but only OkBtn is wired to ConfirmCommand.
            bindingContent.Bind(OkBtn).For(v => v.Visibility)
               .To(vm => vm.EnabledOkBtn)
               .WithConversion(new VisibilityGoneValueConverter(false));

            bindingContent.Bind(OkBtn)
                .For(v => v.Text)
                .To(vm => vm.ConfirmButtonText);

            bindingContent.Bind(OkBtn)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(OkBtn))
                .To(vm => vm.ConfirmCommand);

            bindingContent.Bind(disabledOkButton).For(v => v.Visibility)
               .To(vm => vm.EnabledOkBtn)
               .WithConversion(new VisibilityGoneValueConverter(true));

            bindingContent.Bind(disabledOkButton)
                .For(v => v.Text)
                .To(vm => vm.ConfirmButtonText);

            bindingContent.Apply();
        }

        /// <summary>
        /// Reads the header colour override from the themed SimpleConfirmationDialog attributes,
        /// using fenrevio_blue as the default. Without a theme wrapper it returns fenrevio_blue
        /// from the fragment's context.
        /// </summary>
        private global::Android.Graphics.Color GetTitleLayoutColor()
        {
            var attributes = contextThemeWrapper
                ?.ObtainStyledAttributes(Resource.Styleable.SimpleConfirmationDialog);

            if (attributes is not null)
            {
                try
                {
                    return attributes.GetColor(
                        Resource.Styleable.SimpleConfirmationDialog_simpleConfirmationHeaderColorOverride,
                        (int)contextThemeWrapper.GetColorCompat(Resource.Color.fenrevio_blue));
                }
                finally
                {
                    // The TypedArray is recycled in finally, so it is released even if GetColor
                    // throws.
                    attributes.Recycle();
                }
            }

            return Context.GetColorCompat(Resource.Color.fenrevio_blue);
        }

        /// <summary>
        /// Applies a Medium typeface span to the first occurrence of highlightPart and leaves the
        /// rest plain. For example, "Let's ride now" with "ride" gives idx 6 and end 10. If the
        /// part is not found, the text is set with no span.
        /// </summary>
        private void HighlightText(FenrevioTextView textView, string fullStr, string highlightPart)
        {
            var styledString = new SpannableStringBuilder(fullStr);

            if (fullStr.Contains(highlightPart))
            {
                var idx = fullStr.IndexOf(highlightPart);
                var end = idx + highlightPart.Length;

                var letsRideSpan = new FenrevioCustomTypefaceSpan(Shire.Android.FenrevioTypeface.Type.Medium);
                styledString.SetSpan(letsRideSpan, idx, end, SpanTypes.InclusiveInclusive);
            }

            textView.TextFormatted = styledString;
        }

        protected override void CleanUp()
        {
            // The base cleanup runs first, and then each view and the theme wrapper held here is
            // disposed and its field cleared.
            base.CleanUp();

            dialogContentWrapper?.Dispose();
            dialogContentWrapper = null;

            titleLayout?.Dispose();
            titleLayout = null;

            contextThemeWrapper?.Dispose();
            contextThemeWrapper = null;

            norraNexRadioButton?.Dispose();
            norraNexRadioButton = null;

            pritaRixRadioButton?.Dispose();
            pritaRixRadioButton = null;
        }
    }
}
