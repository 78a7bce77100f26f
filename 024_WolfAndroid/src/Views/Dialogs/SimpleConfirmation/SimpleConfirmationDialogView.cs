/*
 * Shows a confirmation dialog whose look can be restyled by a theme service. OnCreateView may swap
 * in an inflater themed with that style. SetBindings looks up the views, colours the title bar and
 * binds everything to the view model. Two bound flags, ActivityIndicatorVisible and Dismissible,
 * jointly decide whether the dialog is Cancelable, and either one changing recomputes it. CleanUp
 * disposes the views found during binding.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Android.Converters;

using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;

using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Android.Services.Theme;
using Android.Content.Res;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Views.Dialogs.SimpleConfirmation
{
    public class SimpleConfirmationDialogView : BaseDialogConfirmationView<SimpleConfirmationDialogViewModel>
    {
        private FenrevioTextView subtitleView;
        private FenrevioTextView activityCancelButton;
        private View activityIndicator;
        private LinearLayout dialogContentWrapper;
        private LinearLayout titleLayout;
        private ImageView warningIcon;

        /// <summary>
        /// Holds a value only when OnCreateView got a style from the theme service.
        /// GetTitleLayoutColor relies on it being null otherwise to fall back to the plain Context
        /// colours.
        /// </summary>
        private global::Android.Content.ContextWrapper contextThemeWrapper;

        #region Overridables & Virtual properties

        protected override string Description => string.Empty;
        protected override int LayoutId => Resource.Layout.simple_confirmation_dialog;
        protected override string Title => string.Empty;
        protected string Subtitle => string.Empty;

        #endregion

        #region Private properties & fields

        private bool _activityIndicatorVisible = false;
        public bool ActivityIndicatorVisible
        {
            get
            {
                return _activityIndicatorVisible;
            }
            set
            {
                _activityIndicatorVisible = value;
                // Recomputed from both flags. For example, Dismissible true while the indicator is
                // visible gives false, so back or outside-touch dismissal is blocked while an
                // operation runs.
                Cancelable = _dismissible && !_activityIndicatorVisible;
            }
        }

        private bool _dismissible = false;
        public bool Dismissible
        {
            get
            {
                return _dismissible;
            }
            set
            {
                _dismissible = value;
                Cancelable = _dismissible && !_activityIndicatorVisible;
            }
        }

        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            int? customStyle = null;
            // TryResolve lets the dialog work when no theme service is registered; customStyle
            // then stays null and the default inflater is used.
            if (Mvx.TryResolve<IAndroidThemeService>(out var themeService))
            {
                customStyle = themeService.GetStyleForFragment(this);
            }
            // Runs before either return, so the window background is transparent on both the
            // styled and unstyled paths.
            Dialog.Window?.SetBackgroundDrawableResource(Resource.Color.black_transparent);
            if (!customStyle.HasValue)
            {
                return base.OnCreateView(inflater, container, savedInstanceState);
            }

            contextThemeWrapper = new global::Android.Views.ContextThemeWrapper(Activity, customStyle.Value);
            // The cloned inflater builds views with the themed context, so layout attributes
            // resolve against customStyle rather than the activity theme.
            var localInflater = inflater.CloneInContext(contextThemeWrapper);
            return base.OnCreateView(localInflater, container, savedInstanceState);
        }

        protected override void SetBindings(View view)
        {
            activityCancelButton = view.FindViewById<FenrevioTextView>(Resource.Id.activity_cancel_button_fullscreen);

            subtitleView = view.FindViewById<FenrevioTextView>(Resource.Id.dialog_subtitle);
            titleLayout = view.FindViewById<LinearLayout>(Resource.Id.title_layout);
            warningIcon = view.FindViewById<ImageView>(Resource.Id.warning_icon);

            subtitleView?.SetMaxLines(5);

            activityIndicator = view.FindViewById<View>(Resource.Id.activity_indicator);
            dialogContentWrapper = view.FindViewById<LinearLayout>(Resource.Id.dialogContentWrapper);

            // Starts non-cancelable; the bound Dismissible and ActivityIndicatorVisible setters
            // recompute this once the bindings apply.
            Cancelable = false; //default to not cancelable

            titleLayout?.SetBackgroundColor(GetTitleLayoutColor());

            // IsWarning is read once here, so a later change does not move the margin. The value
            // 16 is in raw pixels, as margin layout params are.
            if (ViewModel.IsWarning.Value)
            {
                var descriptionLP = (ViewGroup.MarginLayoutParams)DescriptionView.LayoutParameters;
                descriptionLP.TopMargin = 16;
                DescriptionView.LayoutParameters = descriptionLP;
            }

            var negateConverter = new NegateBoolValueConverter();
            var visibilityGoneConverter = new VisibilityGoneValueConverter(false);
            // Chains negation with the gone converter, so the content wrapper's visibility (bound
            // below) is driven by the inverse of ActivityIndicatorVisible.
            var visibilityGoneConverterWithNegate = new ValueConverterDecorator<bool, ViewStates>(negateConverter, visibilityGoneConverter);
            var bindingSet = this.CreateBindingSet<SimpleConfirmationDialogView, SimpleConfirmationDialogViewModel>();
            bindingSet.Bind(this).For(v => v.ActivityIndicatorVisible).To(vm => vm.ActivityIndicatorVisible).OneWay();
            bindingSet.Bind(this).For(v => v.Dismissible).To(vm => vm.Dismissible).OneWay();
            bindingSet.Bind(TitleView).For(v => v.Text).To(vm => vm.TitleText);
            bindingSet.Bind(subtitleView).For(v => v.Text).To(vm => vm.SubtitleText);
            bindingSet.Bind(subtitleView).For(v => v.Visibility).To(vm => vm.SubtitleVisible).OneWay().WithConversion(visibilityGoneConverter);
            bindingSet.Bind(warningIcon).For(v => v.Visibility).To(vm => vm.IsWarning).OneWay().WithConversion(visibilityGoneConverter);
            bindingSet.Bind(DescriptionView).For(v => v.Text).To(vm => vm.MessageText);
            bindingSet.Bind(activityCancelButton).For(v => v.Text).To(vm => vm.CancelButtonText);
            bindingSet.Bind(activityCancelButton).For(MvxBindingHelpers.ClickEvent(activityCancelButton)).To(vm => vm.CancelOperation);
            // The in-progress cancel button appears and disappears together with the activity
            // indicator, while CancelBtn follows the separate Cancellable flag.
            bindingSet.Bind(activityCancelButton).For(v => v.Visibility).To(vm => vm.ActivityIndicatorVisible).OneWay().WithConversion(visibilityGoneConverter);
            bindingSet.Bind(CancelBtn).For(v => v.Text).To(vm => vm.CancelButtonText);
            bindingSet.Bind(CancelBtn).For(v => v.Visibility).To(vm => vm.Cancellable).WithConversion(visibilityGoneConverter);
            bindingSet.Bind(CancelBtn).For(MvxBindingHelpers.ClickEvent(CancelBtn)).To(vm => vm.CloseViewModel);
            bindingSet.Bind(OkBtn).For(v => v.Text).To(vm => vm.ConfirmButtonText);
            bindingSet.Bind(OkBtn).For(MvxBindingHelpers.ClickEvent(OkBtn)).To(vm => vm.Confirm);
            bindingSet.Bind(activityIndicator).For(v => v.Visibility).To(vm => vm.ActivityIndicatorVisible).OneWay().WithConversion(visibilityGoneConverter);
            bindingSet.Bind(dialogContentWrapper).For(v => v.Visibility).To(vm => vm.ActivityIndicatorVisible).OneWay().WithConversion(visibilityGoneConverterWithNegate);
            bindingSet.Apply();
        }

        /// <summary>
        /// With a themed wrapper, reads the title colour from the SimpleConfirmationDialog
        /// styleable and falls back to fire or deepBlue when the attribute is unset. Without a
        /// wrapper it uses those same colours from Context. Warning dialogs take the warning
        /// variant.
        /// </summary>
        private global::Android.Graphics.Color GetTitleLayoutColor()
        {
            var ta = contextThemeWrapper?.ObtainStyledAttributes(Resource.Styleable.SimpleConfirmationDialog);

            if (ta != null)
            {
                try
                {
                    if (ViewModel.IsWarning.Value)
                    {
                        return ta.GetColor(Resource.Styleable.SimpleConfirmationDialog_TitleLayoutColorWarning, contextThemeWrapper.GetColorCompat(Resource.Color.fire));
                    }
                    return ta.GetColor(Resource.Styleable.SimpleConfirmationDialog_TitleLayoutColor, contextThemeWrapper.GetColorCompat(Resource.Color.deepBlue));
                }
                finally
                {
                    // Inside finally, so the TypedArray is recycled even if GetColor throws.
                    ta.Recycle();
                }
            }

            if (ViewModel.IsWarning.Value)
            {
                return this.Context.GetColorCompat(Resource.Color.fire);
            }
            return this.Context.GetColorCompat(Resource.Color.deepBlue);
        }

        /// <summary>
        /// Disposes the three views it looked up for the activity state and nulls their fields so a
        /// second CleanUp is a no-op for them.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            activityCancelButton?.Dispose();
            activityCancelButton = null;

            activityIndicator?.Dispose();
            activityIndicator = null;

            dialogContentWrapper?.Dispose();
            dialogContentWrapper = null;
        }
    }
}
