using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.FieldBinding;

// ReSharper disable ExplicitCallerInfoArgument
namespace Wolf.Core.ViewModels.Settings.Feedback
{
	public class FeedbackViewModel : BaseViewModel
	{
		public ICommand Send
		{
			get { return new MvxAsyncCommand(DoSend, null, false); }
		}

		public string SupplementalCrashLogReport { get; set; }

		[DependsOn("FeedbackText", "ShowActivityIndicator")]
		public bool CanSendFeedback
		{
			get
			{
				// sendStarted stays true after a successful or cancelled send, so feedback can be
				// sent only once per instance; only an exception clears it.
				return !String.IsNullOrWhiteSpace(FeedbackText.Value)
						&& !ShowActivityIndicator.Value
						&& !sendStarted;
			}
		}

		public readonly INC<string> FeedbackText = new NC<string>();
		public readonly INC<string> SendFeedbackMessage = new NC<string>();
		public readonly INC<bool> ShowActivityIndicator = new NC<bool>();

		private readonly IFenrevioApiService fenrevioApi;
		private bool sendStarted;
		private readonly IFeedbackService feedbackService;
		private CancellationTokenSource cancellationTokenSource;

		public FeedbackViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IFeedbackService feedbackService) : base(localSettings)
		{
			this.fenrevioApi = fenrevioApi;
			this.feedbackService = feedbackService;
			ShowActivityIndicator.Value = false;
		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();

			RegisterForStartButton();
		}

		private async Task DoSend()
		{
			// The command can run while the condition is false, so it is rechecked here.
			if (!CanSendFeedback)
			{
				return;
			}

			ShowActivityIndicator.Value = true;

			sendStarted = true;
			// The previous source is disposed before being replaced, so only the latest send can
			// be cancelled from DoClose.
			cancellationTokenSource?.Dispose();
			cancellationTokenSource = new CancellationTokenSource();
			var cancellationToken = cancellationTokenSource.Token;

			try
			{
				User user = null;
				if (fenrevioApi.HasLoggedInUser)
				{
					try
					{
						// A failed user lookup still sends the feedback, just without a user.
						user = await User.GetMe(fenrevioApi);
					}
					catch (Exception ex)
					{
						Log.Error("Api", "Error getting current user", ex.GetBaseException());
					}
				}
				bool sendSuccess = await feedbackService.SendFeedback(FeedbackText.Value, user, cancellationToken, SupplementalCrashLogReport);
				if (sendSuccess)
				{
					SendFeedbackMessage.Value = AppStrings.feedback_success_message;
				}
				else
				{
					SendFeedbackMessage.Value = AppStrings.feedback_error_sending;
				}
			}
			catch (TaskCanceledException)
			{
				// no-op
			}
			catch (Exception ex)
			{
				Log.Error("Api", "Error sending feedback", ex.GetBaseException());
				SendFeedbackMessage.Value = AppStrings.feedback_error_sending;
				sendStarted = false;
			}
			finally
			{
				ShowActivityIndicator.Value = false;
			}
		}

		protected override void DoClose()
		{
			base.DoClose();
			cancellationTokenSource?.Cancel();
		}


		public override void Dispose()
		{
			base.Dispose();
			cancellationTokenSource?.Dispose();
			cancellationTokenSource = null;
		}
	}
}
