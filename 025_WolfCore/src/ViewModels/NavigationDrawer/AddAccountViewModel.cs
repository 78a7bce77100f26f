/*
 * Lets the user enter text to invite someone as a secondary account, then closes.
 */
using System.Windows.Input;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using PropertyChanged;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
	[AddINotifyPropertyChangedInterface]
	public class AddAccountViewModel : BaseViewModel
	{
		protected readonly ISecondaryUsersService secondaryUserService;

		public ICommand InviteUserCmd => new MvxCommand(DoInviteUser);

		public readonly INC<string> InviteText = new NC<string>();

		public AddAccountViewModel(ILocalSettings localSettings, ISecondaryUsersService secondaryUserService) : base(localSettings)
		{
			this.secondaryUserService = secondaryUserService;
		}

		/// <summary>
		/// Null or empty text just closes the screen; otherwise the invite call is made and the
		/// screen closes right after it, without reading any result.
		/// </summary>
		protected virtual void DoInviteUser()
		{
			if (string.IsNullOrEmpty(this.InviteText.Value))
			{
				this.Close(this);
				return;
			}
			this.secondaryUserService.InviteAsSecondaryUser(this.InviteText.Value);
			this.Close(this);
		}
	}
}
