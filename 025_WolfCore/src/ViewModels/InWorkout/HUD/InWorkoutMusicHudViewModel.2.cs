/*
 * Gives the music HUD page its page type and takes all other behaviour from BaseHudViewModel.
 */
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Core.ViewModels.InWorkout.Hud
{
    public class InWorkoutMusicHudViewModel : BaseHudViewModel
    {
        public override InWorkoutHeaderHudType PageType
        {
            get { return InWorkoutHeaderHudType.Music; }
        }
    }
}
