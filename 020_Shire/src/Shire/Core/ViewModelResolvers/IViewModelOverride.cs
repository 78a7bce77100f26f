/*
 * Takes an MvvmCross navigation request and returns the request to use in its place.
 */
using MvvmCross.Core.ViewModels;

namespace Shire.Core.ViewModelResolvers
{
    public interface IViewModelOverride
    {
        MvxViewModelRequest OverrideRequest(MvxViewModelRequest request);
    }
}
