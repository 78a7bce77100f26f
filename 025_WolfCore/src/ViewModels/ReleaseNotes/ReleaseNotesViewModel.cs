/*
 * Gives the view a fixed release-notes address to display and holds no other state.
 */
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.ReleaseNotes
{
    public class ReleaseNotesViewModel : BaseViewModel
    {
        public string ReleaseNotesUrl => "https://changelog.example/";


        public ReleaseNotesViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            
        }
    }
}
