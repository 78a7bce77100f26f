/*
 * Abstract base for prelogin dialogs that collect one email address. It holds the bindable Email,
 * EmailError and SuccessVisible fields and a Submit command that runs the subclass's DoSubmit.
 * RegisterChangeHandlers in the constructor wires the DependsOn attributes, so ClearError runs
 * whenever Email changes. Subclasses supply the texts, the enabled rule and the submit logic.
 */
namespace Wolf.Core.ViewModels.Prelogin
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using fenreVio.Api;
    using MvvmCross;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.FieldBinding;
    using Wolf.Core.Services;
    using DependsOn = Shire.Core.PropertyDependency.Attributes.DependsOnAttribute;
    using Wolf.Core.Resources;
    using Shire.Core.Services;

    public abstract class ClubEmailProcessingDialogViewModel : ClubUnitPreloginBaseDialogViewModel
    {
        protected readonly IFenrevioUserExistenceService userExistenceService;

        /// <summary>
        /// Email starts as an empty string, not null, and EmailError starts unset.
        /// </summary>
        public INC<string> Email = new NC<string>(string.Empty);
        public INC<string> EmailError = new NC<string>();

        public INC<bool> SuccessVisible = new NC<bool>(false);

        protected ClubEmailProcessingDialogViewModel(
            ILocalSettings localSettings, IFenrevioApiService fenrevioApi,
            IFenrevioUserExistenceService userExistenceService) : base(localSettings, fenrevioApi)
            { 
                
                    try
                    {
                        this.userExistenceService = userExistenceService;
                    }
                    finally
                    {
                        // This call activates the DependsOn handlers declared in this class, such
                        // as ClearError.
                        this.RegisterChangeHandlers();
                    }
            }

        [DependsOn(nameof(Email))]
        public abstract bool SubmitButtonEnabled {get;}

        /// <summary>
        /// Any edit to Email clears the previous error while the user types.
        /// </summary>
        [DependsOn(nameof(Email))]
        void ClearError() => EmailError.Value = null;

        public string SubmitButtonTitle => AppStrings.submit.ToUpper();
        public string SuccessImageResourceName => "password_reset_success_image";
        public string OkButtonTitle => AppStrings.okay_title.ToUpper();

        public abstract string Title { get; }
        public abstract string Tagline { get; }
        public abstract string SuccessTitle { get; }

        /// <summary>
        /// Each read of Submit creates a new command.
        /// </summary>
        public ICommand Submit => new MvxAsyncCommand(DoSubmit);
        protected abstract Task DoSubmit();
    }
}
