/*
 * Gives web-view screens a bindable CloseWebview command, which is the inherited CloseViewModel
 * command; the constructor passes its dependencies straight to the base.
 */
using System.Windows.Input;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels
{
    public abstract class BaseCloseableWebViewModel : BaseWebViewViewModel
    {
        public ICommand CloseWebview => CloseViewModel;

        public BaseCloseableWebViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager) : base(localSettings, featureFlagManager)
        {
        }
    }
}
