/*
 * Shared state for account screens: four user slots and the signed-in user, each held in a
 * bindable holder, plus flags and names derived from them for binding. Each derived property is
 * declared dependent on its slot, so a change to the slot refreshes it. The signed-in user is read
 * from the API at construction and again after a secondary-user operation; subclasses fill the
 * slots.
 */
using System.Diagnostics.CodeAnalysis;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using MvvmCross.FieldBinding;
using PropertyChanged;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using DependsOnAttribute = PropertyChanged.DependsOnAttribute;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
	[AddINotifyPropertyChangedInterface]
	public abstract class UserAccountViewModel : BaseViewModel
	{
		public readonly INC<User> User1 = new NC<User>();
		public readonly INC<User> User2 = new NC<User>();
		public readonly INC<User> User3 = new NC<User>();
		public readonly INC<User> User4 = new NC<User>();
		public INC<User> LoggedInUser = new NC<User>();

		protected System.IDisposable secondaryServiceSubscription;
		protected readonly IFenrevioApiService api;
		protected readonly IDialogPresenter dialogPresenter;

		protected UserAccountViewModel(ILocalSettings localSettings, IFenrevioApiService api, IDialogPresenter dialogPresenter) : base(localSettings)
		{
			this.api = api;
			this.dialogPresenter = dialogPresenter;
			// The signed-in user is captured here at construction; HandleSecondaryServiceResult
			// reads it again later.
			this.LoggedInUser.Value = api.CurrentlyAuthenticatedUser;
		}

		protected readonly IFailedUploadMonitor failedUploadMonitor;

		/// <summary>
		/// Runs the three-argument constructor first, then keeps the monitor for subclasses.
		/// </summary>
		protected UserAccountViewModel(ILocalSettings localSettings, IFenrevioApiService api, IDialogPresenter dialogPresenter, IFailedUploadMonitor failedUploadMonitor)
			: this(localSettings, api, dialogPresenter)
		{
			this.failedUploadMonitor = failedUploadMonitor;
		}

		/// <summary>
		/// A secondary-user operation ended: the signed-in user is read again (its accounts may have
		/// changed); subclasses then reload what they list.
		/// </summary>
		protected virtual System.Threading.Tasks.Task HandleSecondaryServiceResult(SecondaryOperationResult result)
		{
			this.LoggedInUser.Value = api.CurrentlyAuthenticatedUser;
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// A slot is active when its user's Id equals the API's current user Id; an empty slot or a
		/// missing API gives false.
		/// </summary>
		private bool IsUserActive(INC<User> user)
		{
			return user.Value?.Id.Equals(api?.CurrentlyAuthenticatedUserId) ?? false;
		}

		[DependsOn(nameof(User2))]
		public bool User2Available => this.User2.Value != null;

		[DependsOn(nameof(User3))]
		public bool User3Available => this.User3.Value != null;

		[DependsOn(nameof(User4))]
		public bool User4Available => this.User4.Value != null;

		[DependsOn(nameof(User1))]
		public bool User1Active => IsUserActive(this.User1);

		[DependsOn(nameof(User2))]
		public bool User2Active => IsUserActive(this.User2);

		[DependsOn(nameof(User3))]
		public bool User3Active => IsUserActive(this.User3);

		[DependsOn(nameof(User4))]
		public bool User4Active => IsUserActive(this.User4);

		/// <summary>
		/// Both the holder and its value are null-checked, so an empty slot yields a null username.
		/// </summary>
		[DependsOn(nameof(User1))]
		public string User1Username => this.User1?.Value?.Username;

		[DependsOn(nameof(User2))]
		public string User2Username => this.User2?.Value?.Username;

		[DependsOn(nameof(User3))]
		public string User3Username => this.User3?.Value?.Username;

		[DependsOn(nameof(User4))]
		public string User4Username => this.User4?.Value?.Username;

		/// <summary>
		/// Requires LoggedInUser to hold a user, as Username below does too; HasLoggedInUser
		/// reports whether it does.
		/// </summary>
		[DependsOn(nameof(LoggedInUser))]
		public string FullName => this.LoggedInUser.Value.FullName;

		[DependsOn(nameof(LoggedInUser))]
		public string Username => this.LoggedInUser.Value.Username; 

		[DependsOn(nameof(LoggedInUser))]
		public bool HasLoggedInUser => this.LoggedInUser.Value != null;
	}
}
