/*
 * Provides the common base for MvvmCross dialog fragments, covering theming, Back-key handling and
 * view-model wiring. When an Android theme service resolves, OnCreateView inflates the layout
 * through a themed context. OnViewCreated then subscribes to the BaseDialogViewModel's CanClose
 * and ViewModelInitialized observables. CanClose decides whether the fragment acts as the dialog's
 * key listener. CleanUp and OnDismiss undo this wiring. The generic subclass loads its typed view
 * model before the base wiring runs, so that wiring can find it.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platform;
using Wolf.Android.Services.Theme;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views
{
    public abstract class BaseDialogFragment : Shire.Android.ShireMvx.ShireDialogFragment, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Threshold in inches for IsSmallScreenSize: a display under 8 inches counts as small.
        /// </summary>
        const double LargeDisplayInches = 8;

        /// <summary>
        /// Kept so OnDismiss can dispose the themed context that OnCreateView created.
        /// </summary>
        protected ContextWrapper ThemeWrapper;

        readonly Shire.Core.ShireMvx.IDeviceInformation deviceInformation;
        readonly ILocalSettings localSettings;

        protected BaseDialogFragment()
        {
            // TryResolve leaves the fields null when nothing is registered, so every property
            // below falls back to false.
            Mvx.TryResolve(out deviceInformation);
            Mvx.TryResolve(out localSettings);
        }

        protected bool IsTablet => deviceInformation?.IsTablet ?? false;

        /// <summary>
        /// Reports false, not true, when no device information was resolved.
        /// </summary>
        protected bool IsSmallScreenSize => (deviceInformation is not null && deviceInformation.DisplaySizeInches < LargeDisplayInches);

        protected bool UseHeadlessBikeTheme => deviceInformation?.UseHeadlessBikeTheme ?? false;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            int? style = null;
            // If the theme service is missing, or GetStyle returns null, the caller's inflater is
            // used unchanged.
            if (Mvx.TryResolve<IAndroidThemeService>(out var themeService))
            {
                style = GetStyle(themeService);
            }

            if (!style.HasValue)
            {
                return base.OnCreateView(inflater, container, savedInstanceState);
            }

            ThemeWrapper = new ContextThemeWrapper(Activity, style.Value);

            // Cloning the inflater onto the themed context makes the whole dialog layout pick up
            // the chosen style.
            var themedInflater = inflater.CloneInContext(ThemeWrapper);

            return base.OnCreateView(themedInflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (this.ViewModel is BaseDialogViewModel disablableViewModel)
            {
                // Sets the key listener once from the current CanClose value, then follows its
                // later changes.
                UpdateOnKeyListener();
                disablableViewModel.CanClose.Changed += OnCanCloseChanged;

                if (disablableViewModel.ViewModelInitialized?.Value ?? false)
                {
                    ViewModelInitialized(this, EventArgs.Empty);
                }
                else if (disablableViewModel.ViewModelInitialized is not null)
                {
                    // Unsubscribing before subscribing keeps a single handler if OnViewCreated
                    // runs again for the same view model.
                    disablableViewModel.ViewModelInitialized.Changed -= ViewModelInitialized;
                    disablableViewModel.ViewModelInitialized.Changed += ViewModelInitialized;
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to force a style, or return null to skip theming.
        /// </summary>
        public virtual int? GetStyle(IAndroidThemeService themeService)
            => themeService.GetStyleForFragment(this);

        void OnCanCloseChanged(object sender, EventArgs e) => UpdateOnKeyListener();

        void UpdateOnKeyListener()
        {
            if (this.ViewModel is BaseDialogViewModel disablableViewModel)
            {
                // While the dialog may close, this fragment handles keys so Back runs
                // CloseViewModel. Otherwise the listener is removed and Back is left to the
                // dialog's own handling.
                this.Dialog.SetOnKeyListener(disablableViewModel.CanClose.Value ? this : null);
            }
        }

        public bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                (ViewModel as BaseDialogViewModel)?.CloseViewModel.Execute();
                // Returning true consumes Back, so the dialog does not also cancel itself.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs once the view model reports it is initialized, either straight from OnViewCreated
        /// or later from the Changed event.
        /// </summary>
        protected virtual void ViewModelInitialized(object sender, EventArgs args)
        {
        }

        protected override void CleanUp()
        {
            if (this.ViewModel is BaseDialogViewModel disablableViewModel)
            {
                disablableViewModel.CanClose.Changed -= OnCanCloseChanged;
                if (disablableViewModel.ViewModelInitialized is not null)
                {
                    disablableViewModel.ViewModelInitialized.Changed -= ViewModelInitialized;
                }
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // The field is replaced with whatever DisposeSafe returns.
            ThemeWrapper = ThemeWrapper.DisposeSafe();
            Dialog.SetOnCancelListener(null);
            Dialog.SetOnDismissListener(null);
        }
    }

    public abstract class BaseDialogFragment<TViewModel> : BaseDialogFragment where TViewModel : BaseViewModel
    {
        protected new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (ViewModel is null)
            {
                // Loaded before base.OnViewCreated so the base class's BaseDialogViewModel checks
                // see a view model.
                ViewModel = LoadViewModel();
            }

            base.OnViewCreated(view, savedInstanceState);
        }

        protected virtual TViewModel LoadViewModel()
        {
            Mvx.TryResolve(out IMvxViewModelLoader viewModelLoader);

            var viewModelRequest = new MvxViewModelRequest<TViewModel>(null, null, null);
            // Yields null if no loader is registered or the loaded object is not a TViewModel.
            return viewModelLoader?.LoadViewModel(viewModelRequest, null) as TViewModel;
        }
    }
}
