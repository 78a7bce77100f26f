// Stand-in for MvvmCross 5.x MvvmCross.Core.Views: the view dispatcher (IMvxViewDispatcher, MvxViewDispatcher)
// that hands navigation requests and presentation hints to the view presenter the host supplies, on the
// main thread.
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.Views
{
    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);

        bool ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>What the host (the platform's view layer) implements to show views.</summary>
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);

        void ChangePresentation(MvxPresentationHint hint);

        void Close(IMvxViewModel viewModel);
    }

    public class MvxViewDispatcher : IMvxViewDispatcher
    {
        private readonly IMvxViewPresenter presenter;
        private readonly IMvxMainThreadDispatcher mainThreadDispatcher;

        public MvxViewDispatcher(IMvxViewPresenter presenter, IMvxMainThreadDispatcher mainThreadDispatcher)
        {
            this.presenter = presenter ?? throw new ArgumentNullException(nameof(presenter));
            this.mainThreadDispatcher = mainThreadDispatcher ?? throw new ArgumentNullException(nameof(mainThreadDispatcher));
        }

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
            => mainThreadDispatcher.RequestMainThreadAction(action, maskExceptions);

        public bool ShowViewModel(MvxViewModelRequest request)
            => RequestMainThreadAction(() => presenter.Show(request));

        public bool ChangePresentation(MvxPresentationHint hint)
            => RequestMainThreadAction(() => presenter.ChangePresentation(hint));
    }
}
