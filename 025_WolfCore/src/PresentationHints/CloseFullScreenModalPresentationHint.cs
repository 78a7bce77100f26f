/*
 * A close hint that adds nothing to the base hint except a type of its own for full-screen modal
 * closes.
 */
using MvvmCross.Core.ViewModels;

namespace Wolf.Core.PresentationHints
{
    public class CloseFullScreenModalPresentationHint : MvxClosePresentationHint
    {
        public CloseFullScreenModalPresentationHint(IMvxViewModel viewModel) : base(viewModel)
        {
        }
    }
}
