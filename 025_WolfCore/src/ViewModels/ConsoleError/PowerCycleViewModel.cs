/*
 * Shows a power cycle instruction screen, with a title and a two-line message from app strings,
 * and keeps idle logout off while the screen is visible.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.ConsoleError
{
    [DependsOnProps]
    public class PowerCycleViewModel : BaseViewModel
    {
        private readonly IIdleLogoutService idleLogoutService;

        public PowerCycleViewModel(ILocalSettings localSettings, IIdleLogoutService idleLogoutService) : base(localSettings)
        {
            try
            {
                this.idleLogoutService = idleLogoutService;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public string Title => AppStrings.power_cycle_title;
        /// <summary>
        /// Joins the two message strings with the platform's newline.
        /// </summary>
        public string Message => AppStrings.power_cycle_message1 + Environment.NewLine + AppStrings.power_cycle_message2;
        
        
        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // Idle logout is paused on show and turned back on in OnViewHidden.
            idleLogoutService?.SetActive(false);
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();

            // Once disposed, hiding the view no longer touches idle logout.
            if (isDisposed) return;

            idleLogoutService?.SetActive(true);
        }
    }
}
