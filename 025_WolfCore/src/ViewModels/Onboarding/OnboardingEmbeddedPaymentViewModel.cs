using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core;

namespace Wolf.Core.ViewModels.Onboarding
{
    public partial class OnboardingEmbeddedPaymentViewModel:OnboardingWebViewModel
    {
        private const string PaymentSuccessfulMethodName = "PaymentSuccessful";
        /// <summary>
        /// Adds the payment-success callback on top of every bridge method the onboarding base page
        /// exposes.
        /// </summary>
        public override void BuildBridge(Shire.Core.Services.IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            Bridge.Expose(PaymentSuccessfulMethodName, new Action<IDictionary<string,string>>(ContinueFromSuccessfulPayment));
        }

        private void ContinueFromSuccessfulPayment(IDictionary<string, string> obj)
        {
        }

        /// <summary>
        /// Overrides the base so a login on the payment page does not flush the webview holders.
        /// </summary>
        protected override Task PostLoginSuccess()
        {
            return Task.CompletedTask;
        }

    }
}
