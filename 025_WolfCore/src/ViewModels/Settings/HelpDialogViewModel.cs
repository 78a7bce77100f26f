/*
 * Backs the help dialog with three commands: two open fixed support pages in the browser through
 * the injected web browser task, and one closes the dialog through the base class's DoClose.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.WebBrowser;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings {
    public class HelpDialogViewModel : BaseViewModel {
        private const string LinkToZendeskLoneWolf = "https://support.example/hc/en-us/sections/android-app";

        private const string LinkToZendeskControl = "https://support.example/hc/en-us/sections/control";

        /// <summary>
        /// Injected through the constructor and used only by OpenPage, so both help links share one
        /// way of opening a page.
        /// </summary>
        private IMvxWebBrowserTask browserTask;

        /// <summary>
        /// Each read of this property builds a new MvxCommand, so bindings get a fresh but equal
        /// command every time.
        /// </summary>
        public ICommand Cancel
        {
            get { return new MvxCommand(DoCancel); }
        }

        public ICommand OpenZendeskLoneWolf
        {
            get { return new MvxCommand(DoOpenZendeskLoneWolf); }
        }

        public ICommand OpenZendeskControl
        {
            get { return new MvxCommand(DoOpenZendeskControl); }
        }

        public HelpDialogViewModel(ILocalSettings localSettings, IMvxWebBrowserTask browserTask) : base(localSettings)
        {
            this.browserTask = browserTask;
        }

        private void DoCancel()
        {
            DoClose();
        }

        private void DoOpenZendeskLoneWolf()
        {
            OpenPage(LinkToZendeskLoneWolf);
        }

        private void DoOpenZendeskControl()
        {
            OpenPage(LinkToZendeskControl);
        }

        /// <summary>
        /// Single path to the browser, so the two link commands differ only in which constant URL
        /// they pass.
        /// </summary>
        private void OpenPage(string url)
        {
            this.browserTask.ShowWebPage(url);
        }
    }
}
