/*
 * Two account menu items count as equal only when both have non-blank, matching user ids. Items
 * with a missing or blank id match nothing, not even themselves.
 */
using System.Collections.Generic;
using Wolf.Core.Controls.AccountSelection;

namespace Wolf.Core.ViewModels.Settings.AccountSelection
{
	internal class UserAccountMenuItemModelComparer : IEqualityComparer<AccountSelectionUserPasswordItemModel>
	{
		public bool Equals(AccountSelectionUserPasswordItemModel x, AccountSelectionUserPasswordItemModel y)
		{
			if (string.IsNullOrWhiteSpace(x?.User?.Id) || string.IsNullOrWhiteSpace(y?.User?.Id)) return false;

			return x.User.Id.Equals(y.User.Id);
		}

		public int GetHashCode(AccountSelectionUserPasswordItemModel obj)
		{
			// The hash is built from the id text, so equal ids hash alike. A null item or user
			// gives one shared hash.
			return $"{nameof(AccountSelectionUserPasswordItemModel)}: User {obj?.User?.Id}".GetHashCode();
		}
	}
}
