/*
 * Confirmation screen for removing a secondary account. Init loads the user named by the
 * navigation Id and fills in the displayed fields, and RemoveUser removes that user and closes the
 * screen.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using PropertyChanged;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
	[AddINotifyPropertyChangedInterface]
    public class RemoveAccountViewModel : BaseViewModel
	{
			
		public ICommand RemoveUser => new MvxCommand(DoRemoveUser);
		public INC<string> Name = new NC<string>();
		public INC<string> Username = new NC<string>();
		public INC<User> UserForAvatar = new NC<User>();
		
		private readonly IFenrevioApiService fenrevioApi;
		private readonly ISecondaryUsersService secondaryUserService;

		public RemoveAccountViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, ISecondaryUsersService secondaryUserService) : base(localSettings)
		{
			this.fenrevioApi = fenrevioApi;
			this.secondaryUserService = secondaryUserService;
		}

		public async Task Init(NavObject nav)
		{
			var user = await User.Get(fenrevioApi, nav.Id);
			this.UserForAvatar.Value = user;
			// Joins first and last name with one space; for example, first "A" and last "B" give
			// "A B".
			Name.Value = string.Format("{0} {1}", user.Firstname, user.Lastname);
			Username.Value = user.Username;
		}

		/// <summary>
		/// Reads the Id from UserForAvatar, so Init must have completed before this command runs.
		/// </summary>
		private void DoRemoveUser()
		{
			this.secondaryUserService.RemoveUserAsSecondary(this.UserForAvatar.Value.Id);
			this.Close(this);
		}

		/// <summary>
		/// Navigation parameter that carries only the Id of the account to load.
		/// </summary>
		public class NavObject
		{
			public string Id { get; set; }
		}
	}
}
