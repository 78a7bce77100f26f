/*
 * Collects an email address and a marketing opt-in, registers the current equipment with the API,
 * and then navigates according to the NavObject given to Init. Busy allows one request at a time,
 * and didRegister blocks any attempt after a success. A failure sets RegistrationFailed and allows
 * a retry. Skipping marks the equipment as registered locally without calling the API. Building
 * the view model clears the first-run setting.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.ViewModels.LogScreen;
using Shire.Core.Extensions;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api.DataObjects;
using System;
using fenreVio.Extensions;

namespace Wolf.Core.ViewModels.Registration
{
    public class RegisterEquipmentViewModel : BaseViewModel
    {
        /// <summary>
        /// The marketing opt-in starts switched on.
        /// </summary>
        public readonly INC<bool> ReceiveUpdates = new NC<bool> (true);
        public readonly INC<string> Email = new NC<string>();
        public readonly INC<bool> Busy = new NC<bool>();
        public readonly INC<bool> RegistrationFailed = new NC<bool>();
        private bool didRegister = false;
        private NavObject.OnComplete onComplete;
        private string workoutId;
        private IFenrevioApiService fenreVioApi;

        /// <summary>
        /// False for a null email as well as an invalid one, because null == true is false.
        /// </summary>
        [DependsOn(nameof(Email))]
        public bool CanRegister => Email.Value?.IsValidEmail() == true;

        public ICommand RegisterCommand
        {
            get
            {
                return new MvxAsyncCommand(DoRegister);
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return new MvxCommand(DoClose);
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                return new MvxCommand(DoSkip);
            }
        }

        public RegisterEquipmentViewModel(ILocalSettings localSettings, IFenrevioApiService fenreVioApi)
            : base(localSettings)
        {
            // Side effect on construction: first run is over as soon as this screen is created.
            localSettings.FirstRun = false;
            this.fenreVioApi = fenreVioApi;
        }

        /// <summary>
        /// Must run before DoRegister; otherwise onComplete keeps its default, PreLogin (the first
        /// enum value), and workoutId stays null.
        /// </summary>
        public void Init(NavObject nav)
        {
            onComplete = nav.NavOperation;
            workoutId = nav.WorkoutId;
        }

        async private Task DoRegister()
        {
            if (Busy.Value || didRegister)
            {
                return; // Even though the button should be disabled, press multiple times in row
            }
            Busy.Value = true; // Don't attempt multiple reqeusts at once
            var user = new EquipmentUser
            {
                Email = Email.Value,
                SoftwareNumber = localSettings.SoftwareNumber,
                Marketing = ReceiveUpdates.Value
            };
            try
            {
                await user.Register(fenreVioApi);
                // The equipment is recorded locally only after the API call succeeds.
                localSettings.RegisterCurrentEquipment();
                didRegister = true;
            }
            catch (Exception ex)
            {
                Log.Error("Api", "Exception trying to register equipment", ex.GetBaseException());
                RegistrationFailed.Value = true;
                // Busy is cleared and didRegister stays false, so the user can try again.
                Busy.Value = false;
                return;
            }
            Busy.Value = false;
            switch (onComplete)
            {
                case NavObject.OnComplete.Close:
                    Close(this);
                    break;
                case NavObject.OnComplete.PreLogin:
                    ShowLoginViewModel();
                    break;
                case NavObject.OnComplete.Dashboard:
                    NavigateToDashboardViewModel();
                    break;
                case NavObject.OnComplete.PreWorkout:
                    PreWorkoutViewModel.NavObject nav = new PreWorkoutViewModel.NavObject()
                    {
                        WorkoutId = workoutId,
                        WorkoutSource = WorkoutSource.EquipmentRegister,
                        DashboardIndex = -1
                    };
                    // This screen closes before the pre-workout screen opens, with the stored
                    // workout id.
                    Close(this);
                    ShowViewModel<PreWorkoutViewModel>(nav);
                    break;
            }
        }

        private void DoSkip()
        {
            // Records the equipment as registered exactly as a success would, but without an API
            // call.
            localSettings.RegisterCurrentEquipment();

            if (localSettings.IsBuiltIn)
            {
                ShowLoginViewModel();
            }
            else
            {
                NavigateToDashboardViewModel();
            }
        }

        public class NavObject
        {
            /// <summary>
            /// Defaults to an empty string, so a NavObject built without an id passes "" rather
            /// than null.
            /// </summary>
            public string WorkoutId { get; set; } = string.Empty;

            public OnComplete NavOperation { get; set; }

            public NavObject()
            {
            }

            public NavObject(OnComplete navOp)
            {
                NavOperation = navOp;
            }

            /// <summary>
            /// PreLogin is the default value, which a NavObject built with the parameterless
            /// constructor carries.
            /// </summary>
            public enum OnComplete
            {
                PreLogin,
                Dashboard,
                PreWorkout,
                Close
            }
        }
    }
}
