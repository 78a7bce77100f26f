/*
 * Plain settable holder for a free-trial flag, an activation-flow flag and an email.
 */
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.Onboarding
{
    public class ShowViewModelParameters
    {
        public bool HasFreeTrial { get; set; }

        public bool IsActivationFlow { get; set; }

        public string Email { get; set; }
    }
}
