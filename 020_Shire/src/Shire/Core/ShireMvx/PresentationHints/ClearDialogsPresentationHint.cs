/*
 * A presentation hint that carries only the view model passed to its constructor, for whichever
 * presenter handles it.
 */
using MvvmCross.Core.ViewModels;

namespace Shire.Core.ShireMvx.PresentationHints
{
	public class ClearDialogsPresentationHint : MvxPresentationHint
	{
		public IMvxViewModel ViewModel{ get; protected set; }

		public ClearDialogsPresentationHint(IMvxViewModel viewModel)
		{
			ViewModel = viewModel;
		}
	}
}
