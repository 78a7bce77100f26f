// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels.MvxNavigatingObject: ShowViewModel, Close and
// ChangePresentation through the view dispatcher registered in IoC.
using System;
using MvvmCross.Core.Platform;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected IMvxViewDispatcher ViewDispatcher => Mvx.Resolve<IMvxViewDispatcher>();

        protected void ChangePresentation(MvxPresentationHint hint)
        {
            MvxTrace.Trace(MvxTraceLevel.Diagnostic, "mvx", "Requesting presentation change");
            ViewDispatcher.ChangePresentation(hint);
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            MvxTrace.Trace(MvxTraceLevel.Diagnostic, "mvx", "Requesting close of {0}", viewModel?.GetType().Name);
            return ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel));
        }

        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where TViewModel : IMvxViewModel
            => ShowViewModel(typeof(TViewModel), parameterValuesObject, presentationBundle, requestedBy);

        protected bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where TViewModel : IMvxViewModel
            => ShowViewModel(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy);

        protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            => ShowViewModelImpl(viewModelType, new MvxBundle(parameterValuesObject.ToSimplePropertyDictionary()), presentationBundle, requestedBy);

        protected bool ShowViewModel(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            => ShowViewModelImpl(viewModelType, parameterBundle, presentationBundle, requestedBy);

        /// <summary>
        /// MvvmCross returns false when no view dispatcher is available. This stub has no such
        /// check: it resolves the dispatcher through Mvx.Resolve on every call and passes the
        /// request straight to it.
        /// </summary>
        private bool ShowViewModelImpl(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
        {
            MvxTrace.Trace(MvxTraceLevel.Diagnostic, "mvx", "Showing ViewModel {0}", viewModelType.Name);
            return ViewDispatcher.ShowViewModel(new MvxViewModelRequest(viewModelType, parameterBundle, presentationBundle, requestedBy));
        }
    }
}
