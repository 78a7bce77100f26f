/*
 * Immutable tip entry holding the tip text, optional link text and a click action; the
 * two-argument constructor leaves the link text empty.
 */
using System;

namespace Wolf.Core.ViewModels.Dialogs.TryAgain
{
	public struct TryAgainError
	{
		public string Tip { get; }
		public string TipLink { get; }
		public Action ClickAction { get; }

		internal TryAgainError(string tip, string tipLink, Action clickAction)
		{
			Tip = tip;
			TipLink = tipLink;
			ClickAction = clickAction;
		}

		internal TryAgainError(string tip, Action clickAction) :
			this(tip, string.Empty, clickAction)
		{
		}
	}
}
