/*
 * Sends the user to the login flow with a request to go straight to payment. It clears the
 * navigation stack down to the login view model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.ShireMvx;
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Login;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.Services.WebView
{
	public class PaymentBehaviorProvider : BaseWebViewBehaviorProvider, IWebViewBehaviorProvider
	{
		public const string NativeMethodNavigateToPayment = "NavigateToPayment";

		public override string BehaviorName => NativeMethodNavigateToPayment;

		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			if (behaviorName == NativeMethodNavigateToPayment)
			{
				NavigateToPayment(context);
			}
			else
			{
				// Only the payment name is accepted; any other name reaching this provider throws.
				throw new KeyNotSupportedException("Error key was requested");
			}

			return Task.CompletedTask;
		}

		private void NavigateToPayment(IBehaviorContext context)
		{
			// NavigatedFrom is the webview's name only when the context is a BaseWebViewViewModel;
			// otherwise it is null.
			context.BaseShowViewModel<LoginViewModel>(new OnboardingWebViewModel.NavObject
			                                          {
				                                          NavigatedFrom = (context as BaseWebViewViewModel)?.WebviewName,
				                                          GoToPayment = true
			                                          }, ShireViewParams.ClearStackToRequested());
		}
	}
}
