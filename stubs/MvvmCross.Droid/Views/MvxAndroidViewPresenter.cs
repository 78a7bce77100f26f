// Stand-in for MvvmCross 5.x MvvmCross.Droid.Views.IMvxAndroidViewPresenter / MvxAndroidViewPresenter: shows a
// view-model request as an activity (the view lookup's activity class, in an intent carrying the request, started
// from the top activity or the application), closes a view model by finishing its activity, and handles the close
// presentation hint.
using Android.App;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        /// <summary>The activity on top.</summary>
        protected Activity Activity => Mvx.TryResolve(out IMvxAndroidCurrentTopActivity top) ? top.Activity : null;

        public virtual void Show(MvxViewModelRequest request)
        {
            Show(CreateIntentForRequest(request));
        }

        /// <summary>Starts the intent's activity from the top activity, else from the application (as a new task).</summary>
        protected virtual void Show(Intent intent)
        {
            var activity = Activity;
            if (activity != null)
            {
                activity.StartActivity(intent);
                return;
            }
            intent.AddFlags(ActivityFlags.NewTask);
            Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.StartActivity(intent);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
            => Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request);

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxClosePresentationHint close)
            {
                Close(close.ViewModelToClose);
                return;
            }
            Mvx.Warning("Hint ignored {0}", hint?.GetType().Name);
        }

        /// <summary>Finishes the top activity when it shows that view model.</summary>
        public virtual void Close(IMvxViewModel viewModel)
        {
            var activity = Activity;
            if (activity is IMvxView view && ReferenceEquals(view.ViewModel, viewModel))
            {
                activity.Finish();
                return;
            }
            Mvx.Warning("Ignoring close for view model {0} - the top activity does not show it", viewModel?.GetType().Name);
        }
    }
}
