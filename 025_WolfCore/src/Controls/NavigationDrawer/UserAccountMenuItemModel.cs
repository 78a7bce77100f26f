using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Controls.NavigationDrawer
{
    /// <summary>
    /// A row of the drawer's account list: the account's name and username, the icon on its right,
    /// and what a tap on it does (given by the list that made it).
    /// </summary>
    public class UserAccountMenuItemModel : BaseViewModel
    {
        readonly Func<User, Task> onMenuClickAction;

        public User ItemUser { get; }

        public UserViewRightImageType RightImageType { get; }

        /// <summary>
        /// The account could not be reached (its sign-in failed).
        /// </summary>
        public bool HavingProblem { get; }

        /// <summary>
        /// The account has workouts whose upload has not gone through yet.
        /// </summary>
        public bool NeedsUpload { get; }

        public string UserTitle => ItemUser?.FullName;

        public string DescriptionText => string.IsNullOrEmpty(ItemUser?.Username) ? null : "@" + ItemUser.Username;

        public bool HasDescription => !string.IsNullOrEmpty(DescriptionText);

        public ICommand SelectedCommand { get; }

        public UserAccountMenuItemModel(
            ILocalSettings localSettings,
            IFenrevioApiService api,
            User authenticatedUser,
            UserViewRightImageType rightImageType,
            Func<User, Task> onMenuClickAction,
            bool havingProblem,
            bool needsUpload) : base(localSettings)
        {
            ItemUser = authenticatedUser;
            RightImageType = rightImageType;
            HavingProblem = havingProblem;
            NeedsUpload = needsUpload;
            this.onMenuClickAction = onMenuClickAction;
            SelectedCommand = new MvxAsyncCommand(() => this.onMenuClickAction?.Invoke(ItemUser) ?? Task.CompletedTask);
        }
    }
}
