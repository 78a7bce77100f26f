/*
 * Defines base fragments that resolve device information once at construction and expose tablet
 * and theme flags from it. Generic variants re-type ViewModel by casting the base property. The
 * clickable variant relays a click handler to its own Click event.
 */
using System;
using MvvmCross.Platform;
using Wolf.Core.Services;

namespace Wolf.Android.Views
{
    public abstract class BaseFragment : Shire.Android.ShireMvx.ShireFragment
    {
        readonly Shire.Core.ShireMvx.IDeviceInformation deviceInformation;
        readonly ILocalSettings localSettings;

        protected BaseFragment()
        {
            // A failed resolve leaves the field null, so IsTablet and UseHeadlessBikeTheme read
            // false.
            Mvx.TryResolve(out deviceInformation);
            Mvx.TryResolve(out localSettings);
        }

        protected bool IsTablet => deviceInformation?.IsTablet ?? false;

        protected bool UseHeadlessBikeTheme => deviceInformation?.UseHeadlessBikeTheme ?? false;
    }

    public abstract class BaseFragment<TViewModel> : BaseFragment
        where TViewModel : class, MvvmCross.Core.ViewModels.IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            // The cast throws if the stored view model is not a TViewModel.
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public abstract class BaseClickableFragment : BaseFragment
    {
        public event EventHandler Click;

        /// <summary>
        /// Public so it can be attached as a handler elsewhere. It forwards the original sender and
        /// arguments to Click subscribers.
        /// </summary>
        public void OnClick(object sender, EventArgs e)
        {
            Click?.Invoke(sender, e);
        }
    }

    public abstract class BaseClickableFragment<TViewModel> : BaseClickableFragment
        where TViewModel : class, MvvmCross.Core.ViewModels.IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
