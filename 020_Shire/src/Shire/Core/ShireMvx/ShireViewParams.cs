using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

namespace Shire.Core.ShireMvx
{
    /// <summary>
    /// Presentation bundles for ShowViewModel: the keys the Android presenter reads (a child fragment or dialog
    /// inside the requested screen, dismissing children, clearing the back stack) and the transition flag
    /// ShireViewParamsExtensions sets. Values are strings, as bundle data holds only strings. The app derives
    /// its own ViewParams from it.
    /// </summary>
    public class ShireViewParams
    {
        public static MvxBundle ClearStackToRequested()
        {
            return Bundle("clearAllButRequested", "true");
        }

        public static MvxBundle AnimateTransition(bool isAnimated = true)
        {
            return new MvxBundle().AnimateTransition(isAnimated);
        }

        public static MvxBundle AnimateTransitionAndClearStack()
        {
            return ClearStackToRequested().AnimateTransition();
        }

        /// <summary>
        /// Shows the requested screen with the view model <typeparamref name="T"/> as its child fragment.
        /// </summary>
        public static MvxBundle ChildView<T>()
        {
            return Bundle("childViewModel", typeof(T).FullName);
        }

        /// <summary>
        /// Shows the requested screen with the view model <typeparamref name="T"/> in a dialog over it.
        /// </summary>
        public static MvxBundle DialogView<T>(bool isModal = true, bool renavParent = true)
        {
            var bundle = Bundle("dialogViewModel", typeof(T).FullName);
            bundle.Data["isModal"] = isModal ? "true" : "false";
            bundle.Data["renavParent"] = renavParent ? "true" : "false";
            return bundle;
        }

        public static MvxBundle DismissChildren()
        {
            return Bundle("dismissChildren", "true");
        }

        private static MvxBundle Bundle(string key, string value)
        {
            return new MvxBundle(new Dictionary<string, string> { { key, value } });
        }
    }
}
