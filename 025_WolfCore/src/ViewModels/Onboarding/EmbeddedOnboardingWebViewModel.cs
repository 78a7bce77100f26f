/*
 * Specializes the onboarding web view model for the embedded case and adds no behaviour beyond
 * lifecycle wiring. Construction forwards every dependency to the base class. A pair of register
 * and unregister helpers attach and detach a listener on the instance's own PropertyChanged event,
 * and Dispose tears down the base before detaching that listener.
 */
using fenreVio.Api;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Wolf.Core.Analytics;
using Wolf.Core.DemoMode;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels.Dashboard;
using System.ComponentModel;

namespace Wolf.Core.ViewModels.Onboarding
{
		public class EmbeddedOnboardingWebViewModel : OnboardingWebViewModel
		{
		    /// <summary>
		    /// Every argument goes to the base constructor in the same order; the demo mode and
		    /// branch services are optional and reach the base as null when omitted.
		    /// </summary>
		    public EmbeddedOnboardingWebViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService apiService, IThirdPartyLoginService thirdPartyLoginService, IDashboardWebviewCalls dashboardWebviewCalls, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics analytics, ISecondaryUsersService secondaryUsersService, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings, IWebViewDataService webViewDataService, IDemoModeService demoModeService = null, IBranchService branchService = null)
		        : base(localSettings, featureFlagManager, apiService, thirdPartyLoginService, dashboardWebviewCalls, failedUploadMonitor, analytics, secondaryUsersService, webViewUrlParameterService, webviewSettings, webViewDataService, demoModeService, branchService)
		    {
		    }

			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void HandlePropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs args)
			{
				// Only reads the changed property's name; nothing further follows from it here.
				var propertyName = args.PropertyName;
			}

			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void RegisterOnPropertyChanged()
			{
				this.PropertyChanged += HandlePropertyChanged;
			}

			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void RegisterChangeHandlers()
			{
				// Mirrors UnregisterChangeHandlers: first the own-event listener, then the
				// incremental handlers.
				RegisterOnPropertyChanged();
				RegisterIncChangedHandlers();
			} 
        
			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void UnregisterOnPropertyChanged()
			{
				// Removing by the same method group matches the delegate added in
				// RegisterOnPropertyChanged; if it was never added, the removal does nothing
				// instead of throwing.
				this.PropertyChanged -= HandlePropertyChanged;
			}

			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void UnregisterChangeHandlers()
			{
				UnregisterOnPropertyChanged();
				UnregisterIncChangedHandlers();
			} 
        
			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			public override void Dispose()
			{
				var @this = this; 
            
				// Base disposal runs first; the handlers are detached afterwards, so change
				// notifications raised during base disposal still reach HandlePropertyChanged.
				base.Dispose();

				@this.UnregisterChangeHandlers();
			}
			/// <summary>
			/// The body is empty, so registering and unregistering only touch PropertyChanged.
			/// </summary>
			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void RegisterIncChangedHandlers()
			{ 
			}

			[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
			private void UnregisterIncChangedHandlers()
			{ 
			}		
		}
}
