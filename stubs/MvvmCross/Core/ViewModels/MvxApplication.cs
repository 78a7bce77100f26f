// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels application and app start (IMvxApplication,
// MvxApplication, IMvxAppStart, MvxAppStart<T>): the app registers the start it wants; the setup starts it.
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>Starts the app by showing the view model.</summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }

        /// <summary>Starts the app through the given start, built through IoC when first needed.</summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
        }
    }

    public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            if (hint != null)
                Mvx.Trace("Hint ignored in default MvxAppStart");
            ShowViewModel<TViewModel>();
        }
    }
}
