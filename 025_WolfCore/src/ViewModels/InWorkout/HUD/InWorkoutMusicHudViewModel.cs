/*
 * Music page of the workout heads-up panel. It only reports its page type, and otherwise relies on
 * its base class.
 */
using Wolf.Core.Services;

using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Core.ViewModels.InWorkout.HUD {
    public class InWorkoutMusicHudViewModel : BaseHudViewModel {
        public override InWorkoutHeaderHudType PageType {
            get {
                return InWorkoutHeaderHudType.Music;
            }
        }

        #region CONSTRUCTOR

        public InWorkoutMusicHudViewModel(ILocalSettings settings) : base(settings) {
        }

        #endregion
    }
}
