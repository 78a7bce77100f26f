/*
 * Collects a user's feedback and sends it through the feedback service, with a form prefilled from
 * the connected console and the logged-in user. When the view is shown, FillFeedbackInfo builds
 * FeedbackInfo and then UserRefreshed is raised so the view can read it. Every send goes through
 * the private DoSend, which CanSendFeedback guards. The public overload stores the form, and its
 * ToString() is then sent instead of FeedbackText. Each send gets its own cancellation token
 * source, which closing the screen cancels and Dispose releases.
 */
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
using fenreVio.Extensions;
using Wolf.Core.Source.Services;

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

		/// <summary>
		/// The attribute ties change notifications for this property to FeedbackText and
		/// ShowActivityIndicator.
		/// </summary>
		[DependsOn("FeedbackText", "ShowActivityIndicator")]
		public bool CanSendFeedback
		{
			get
			{
				// sendStarted stays true after a successful or cancelled send, so feedback can be
				// sent only once per instance; only a failed send clears it.
				return !String.IsNullOrWhiteSpace(FeedbackText.Value)
						&& !ShowActivityIndicator.Value
						&& !sendStarted;
			}
		}

		public readonly INC<string> FeedbackText = new NC<string>();
		public readonly INC<string> SendFeedbackMessage = new NC<string>();
		public readonly INC<bool> ShowActivityIndicator = new NC<bool>();

		/// <summary>
		/// The form's details as far as the app knows them (the user's name, e-mail and address, the console's
		/// serial and model): filled in when the screen is shown, then UserRefreshed asks the view to show them.
		/// </summary>
		public FeedbackInfo FeedbackInfo { get; private set; }

		public IMvxInteraction<object> UserRefreshed => userRefreshed;
		private readonly MvxInteraction<object> userRefreshed = new MvxInteraction<object>();

		public string EmailHintStr => AppStrings.email_hint;

		/// <summary>
		/// The purchase date is picked in the date picker (today's date first).
		/// </summary>
		public ICommand EditDate => new MvxCommand(() => ShowViewModel<FeedbackViewModel>(
			new Dialogs.DatePickerDialogViewModel.NavObj { Year = DateTime.Today.Year, Month = DateTime.Today.Month, Day = DateTime.Today.Day },
			Shire.Core.ShireMvx.ShireViewParams.DialogView<Dialogs.DatePickerDialogViewModel>(false)));

		public bool IsEmailValid(string email) => !string.IsNullOrWhiteSpace(email) && email.IsValidEmail();

		/// <summary>
		/// Sends the form: its description is the feedback, and the ticket carries the whole form.
		/// </summary>
		public Task DoSend(FeedbackInfo feedbackInfo)
		{
			// With a null form, FeedbackText becomes null, so CanSendFeedback is false and DoSend
			// returns without sending.
			sentInfo = feedbackInfo;
			FeedbackText.Value = feedbackInfo?.Description;
			return DoSend();
		}

		private FeedbackInfo sentInfo;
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

			await FillFeedbackInfo();
			// Raised only after FillFeedbackInfo has finished, so the view reads a filled
			// FeedbackInfo.
			userRefreshed.Raise(null);
		}

		private async Task FillFeedbackInfo()
		{
			// With no console info, the serial and model number both stay null.
			var consoleInfo = localSettings?.Console?.ConsoleInfo;
			var info = new FeedbackInfo
			{
				SerialNumber = consoleInfo?.BrainboardSerialNumber,
				ModelNumber = consoleInfo?.ModelNumber.ToString()
			};
			// If the user lookup fails, the error is logged and the form keeps only the console
			// fields.
			if (fenrevioApi.HasLoggedInUser)
			{
				try
				{
					var user = await User.GetMe(fenrevioApi);
					info.User = user;
					info.FirstName = user?.Firstname;
					info.LastName = user?.Lastname;
					info.EmailAddress = user?.Email;
					info.StreetAddress = user?.Shipping?.Address;
					info.City = user?.Shipping?.City;
					info.State = user?.Shipping?.State;
					info.PostalCode = user?.Shipping?.Zip;
				}
				catch (Exception ex)
				{
					Log.Error("Api", "Error getting current user", ex.GetBaseException());
				}
			}
			FeedbackInfo = info;
		}

		private async Task DoSend()
		{
			// The command is built without a can-execute check, so this guard alone stops empty,
			// concurrent or repeated sends.
			if (!CanSendFeedback)
			{
				return;
			}

			ShowActivityIndicator.Value = true;

			// This is set before any await, so a second tap during the send fails the guard above.
			sendStarted = true;
			// The previous send's source is disposed before it is replaced.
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
						user = await User.GetMe(fenrevioApi);
					}
					catch (Exception ex)
					{
						Log.Error("Api", "Error getting current user", ex.GetBaseException());
					}
				}
				// A failed user lookup does not stop the send; the feedback then goes out with a
				// null user.
				bool sendSuccess = await feedbackService.SendFeedback(sentInfo != null ? sentInfo.ToString() : FeedbackText.Value, user, cancellationToken, SupplementalCrashLogReport);
				if (sendSuccess)
				{
					SendFeedbackMessage.Value = AppStrings.feedback_success_message;
				}
				else
				{
					SendFeedbackMessage.Value = AppStrings.feedback_error_sending;
					sendStarted = false;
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
			// Cancelling ends an in-flight send through the TaskCanceledException catch, which
			// sets no message and leaves sendStarted true.
			cancellationTokenSource?.Cancel();
		}


		public override void Dispose()
		{
			base.Dispose();
			cancellationTokenSource?.Dispose();
			// After this is cleared, the null-conditional Cancel in DoClose does nothing.
			cancellationTokenSource = null;
		}
	}
}
