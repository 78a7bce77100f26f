// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels.IMvxViewModelLoader / MvxViewModelLoader: builds the
// requested view model through IoC, then calls Init with the request's parameters, ReloadState with the saved
// state, and Start.
using System;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            if (request?.ViewModelType == null)
                throw new MvxException("No view model type in the request");

            IMvxViewModel viewModel;
            try
            {
                viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            }
            catch (Exception exception)
            {
                throw new MvxException(exception, "Failed to construct and initialize ViewModel for type {0}", request.ViewModelType);
            }

            viewModel.RequestedBy = request.RequestedBy;
            viewModel.Init(new MvxBundle(request.ParameterValues));
            if (savedState != null)
                viewModel.ReloadState(savedState);
            viewModel.Start();
            return viewModel;
        }
    }
}
