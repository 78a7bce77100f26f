/*
 * Shows a retail demo mode dialog where the user picks between downloading and skipping the
 * download, then confirms or cancels. OnCreateView can wrap the activity in a theme style from the
 * theme service and inflate the layout through that wrapper. SetBindings then finds the views,
 * bolds the option texts, colors the title bar and binds texts, clicks, checked states and the OK
 * button's enabled state to the view model. GetTitleLayoutColor reuses the theme wrapper from
 * OnCreateView, and CleanUp disposes the held views and the wrapper.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Spans;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Wolf.Android.Services.Theme;
using Wolf.Android.Views.Dialogs;
using Wolf.Core.DemoMode.RetailDemoMode2.ViewModels;
using static Shire.Android.Controls.MvxBindingHelpers;
using ContextWrapper = Android.Content.ContextWrapper;
using LayoutInflater = Android.Views.LayoutInflater;
using RadioButton = Android.Widget.RadioButton;
using View = Android.Views.View;
using Wolf.Core.Resources;
using Android.Widget;

namespace Wolf.Android.DemoMode.RetailDemoMode2.Views
{
    public class EnableDownloadModeDialogView : BaseDialogConfirmationView<EnableDownloadModeDialogViewModel>
    {
        private LinearLayout dialogContentWrapper;
        private LinearLayout titleLayout;
        /// <summary>
        /// Set only when the theme service returned a style; otherwise it stays null, and
        /// GetTitleLayoutColor falls back to the plain context color.
        /// </summary>
        private ContextWrapper contextThemeWrapper;
        private RadioButton downloadRadioButton;
        private RadioButton skipDownloadRadioButton;
        private FenrevioTextView downloadTextView;
        private FenrevioTextView skipDownloadTextView;
        protected override string Description => string.Empty;

        protected override int LayoutId => Wolf.Usb.Treadmill.Android.Resource.Layout.view_download_mode_dialog_retail_demo_mode_2;

        protected override string Title => string.Empty;

        /// <summary>
        /// Inflates the dialog layout, themed when a style is available; the theme service is
        /// optional, so if it is not registered or returns no style, the base class gets the
        /// inflater unchanged.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            int? contextThemeWrapperStyle = null;
            if (Mvx.TryResolve(out IAndroidThemeService themeService))
            {
                contextThemeWrapperStyle = themeService.GetStyleForFragment(this);
            }


            // Makes the window background transparent so only the layout's own drawing shows
            // around the content; the null-conditional skips this when the dialog has no window.
            Dialog.Window?.SetBackgroundDrawableResource(Wolf.Usb.Treadmill.Android.Resource.Color.transparent);
            if (!contextThemeWrapperStyle.HasValue)
            {
                return base.OnCreateView(inflater, container, savedInstanceState);
            }

            contextThemeWrapper = new ContextThemeWrapper(Activity, contextThemeWrapperStyle.Value);
            // Cloning the inflater into the wrapper makes the base class inflate the layout with
            // the resolved style's attributes instead of the activity's theme.
            LayoutInflater wrapperInflater = inflater.CloneInContext(contextThemeWrapper);
            return base.OnCreateView(wrapperInflater, container, savedInstanceState);
        }

        protected override void SetBindings(View view)
        {
            titleLayout = view.FindViewById<LinearLayout>(Wolf.Usb.Treadmill.Android.Resource.Id.title_layout);
            dialogContentWrapper = view.FindViewById<LinearLayout>(Wolf.Usb.Treadmill.Android.Resource.Id.dialog_content_wrapper_ll);
            // Runs only if the layout has the title layout id; the color comes from the themed
            // wrapper when one exists.
            titleLayout?.SetBackgroundColor(GetTitleLayoutColor());
            downloadTextView = view.FindViewById<FenrevioTextView>(Wolf.Usb.Treadmill.Android.Resource.Id.download_text_tv);
            // The full text and the highlighted part are the same string, so the bold span covers
            // the entire text.
            HighlightText(downloadTextView, AppStrings.retail_demo_mode_download_text, AppStrings.retail_demo_mode_download_text);
            skipDownloadTextView = view.FindViewById<FenrevioTextView>(Wolf.Usb.Treadmill.Android.Resource.Id.skip_download_text_tv);
            HighlightText(skipDownloadTextView, AppStrings.retail_demo_mode_skip_download_text, AppStrings.retail_demo_mode_skip_download_text);
            downloadRadioButton = view.FindViewById<RadioButton>(Wolf.Usb.Treadmill.Android.Resource.Id.download_rb);
            skipDownloadRadioButton = view.FindViewById<RadioButton>(Wolf.Usb.Treadmill.Android.Resource.Id.skip_download_rb);

            MvxFluentBindingDescriptionSet<EnableDownloadModeDialogView, EnableDownloadModeDialogViewModel> bindingSet = this.CreateBindingSet<EnableDownloadModeDialogView, EnableDownloadModeDialogViewModel>();
            bindingSet.Bind(TitleView).For(v => v.Text).To(vm => vm.TitleText);
            bindingSet.Bind(DescriptionView).For(v => v.Text).To(vm => vm.MessageText);

            //RBs and TextVs
            bindingSet.Bind(downloadRadioButton).For(downloadRadioButton.ClickEvent()).To(vm => vm.EnableDownloadCommand);
            // Each option's text view is bound to the same command as its radio button, so tapping
            // either the label or the button triggers that option.
            bindingSet.Bind(downloadTextView).For(downloadTextView.ClickEvent()).To(vm => vm.EnableDownloadCommand);
            // One-way: the view model's flag is pushed to the button, but a toggle made on the
            // button is not written back to the view model.
            bindingSet.Bind(downloadRadioButton).For(v => v.Checked).To(vm => vm.EnabledDownloadChecked).OneWay();
            bindingSet.Bind(skipDownloadRadioButton).For(skipDownloadRadioButton.ClickEvent()).To(vm => vm.SkipDownloadCommand);
            bindingSet.Bind(skipDownloadTextView).For(skipDownloadTextView.ClickEvent()).To(vm => vm.SkipDownloadCommand);
            bindingSet.Bind(skipDownloadRadioButton).For(v => v.Checked).To(vm => vm.SkipDownloadChecked).OneWay();

            //Two Buttons
            bindingSet.Bind(CancelBtn).For(v => v.Text).To(vm => vm.CancelButtonText);
            bindingSet.Bind(CancelBtn).For(CancelBtn.ClickEvent()).To(vm => vm.CancelCommand);

            bindingSet.Bind(OkBtn).For(v => v.Text).To(vm => vm.ConfirmButtonText);
            bindingSet.Bind(OkBtn).For(OkBtn.ClickEvent()).To(vm => vm.ConfirmCommand);
            // OK stays disabled while the view model reports ContinueEnabled as false.
            bindingSet.Bind(OkBtn).For(v => v.Enabled).To(vm => vm.ContinueEnabled);

            // No binding takes effect until Apply is called, so every Bind above must come before
            // this line.
            bindingSet.Apply();
        }

        /// <summary>
        /// Returns the title bar background: from the themed styleable attributes when a theme
        /// wrapper exists, otherwise the retail demo mode title color from the dialog context.
        /// </summary>
        private Color GetTitleLayoutColor()
        {
            var themeAttributes = contextThemeWrapper?.ObtainStyledAttributes(Resource.Styleable.SimpleConfirmationDialog);
            if (themeAttributes != null)
            {
                // Reads attribute index 5 of the styleable array; if the theme does not set it,
                // the retail demo mode title color resolved through the wrapper is used.
                var titleColor = themeAttributes.GetColor(5, contextThemeWrapper.GetColorCompat(Wolf.Usb.Treadmill.Android.Resource.Color.retail_demo_mode_title_bg));
                // Typed arrays must be recycled after use; the color has already been read into
                // titleColor.
                themeAttributes.Recycle();
                return titleColor;
            }
            return Context.GetColorCompat(Wolf.Usb.Treadmill.Android.Resource.Color.retail_demo_mode_title_bg);
        }

        /// <summary>
        /// Sets the text view to fullStr with a bold typeface span over the first occurrence of
        /// highlightPart, or without any span when highlightPart is absent. For example, fullStr
        /// "Skip now" with highlightPart "now" gets the span from index 5 to 8.
        /// </summary>
        private void HighlightText(FenrevioTextView textView, string fullStr, string highlightPart)
        {
            var spannableStr = new SpannableStringBuilder(fullStr);
            if (fullStr.Contains(highlightPart))
            {
                var text1StartIndex = fullStr.IndexOf(highlightPart);
                var text1EndIndex = text1StartIndex + highlightPart.Length;
                var styleSpan = new FenrevioCustomTypefaceSpan(Shire.Android.FenrevioTypeface.Type.ApexBold);
                // Inclusive at both ends, so characters later inserted at either edge of the span
                // would also take the bold typeface.
                spannableStr.SetSpan(styleSpan, text1StartIndex, text1EndIndex, SpanTypes.InclusiveInclusive);
            }
            textView.TextFormatted = spannableStr;
        }

        /// <summary>
        /// After the base cleanup, disposes the Java-side views and the theme wrapper held in
        /// fields and nulls each one, so a second call finds nothing left to dispose.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
            dialogContentWrapper?.Dispose();
            dialogContentWrapper = null;

            titleLayout?.Dispose();
            titleLayout = null;

            contextThemeWrapper?.Dispose();
            contextThemeWrapper = null;

            downloadTextView?.Dispose();
            downloadTextView = null;

            downloadRadioButton?.Dispose();
            downloadRadioButton = null;

            skipDownloadTextView?.Dispose();
            skipDownloadTextView = null;

            skipDownloadRadioButton?.Dispose();
            skipDownloadRadioButton = null;
        }
    }

}
