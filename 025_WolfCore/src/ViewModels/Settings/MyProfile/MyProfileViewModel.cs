/*
 * Backs the profile settings screen: when the view is shown it reads the unit preference, builds
 * the gender, height and weight picker lists, then loads the current user on a background task and
 * copies each field into bindable values. The initData flag stays true during that load, so
 * UserInfoChangedTrigger, fired through DependsOn when those values change, marks data as changed
 * only for later user edits. The in-page name, email and bio dialog share dialogType, InputText1
 * and InputText2: DoOpenDialog fills them, DoAcceptButtonCommand validates and writes back, and
 * ResetDialog clears them. When the view is hidden, SaveUser converts the picker selections back
 * to kilograms and meters and sends the user to the API if anything changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using UnitConversion;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Core.ViewModels.Settings.MyProfile
{
    public partial class MyProfileViewModel
        : BaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Only stores the services; no data is read until OnViewShown.
        /// </summary>
        public MyProfileViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IPreferenceResolver preferences)
            : base(localSettings)
        {
            this.preferences = preferences;
            this.fenrevioApi = fenrevioApi;
        }

        /// <summary>
        /// The lists are appended to, so the flag keeps repeated showings from adding the same
        /// entries again; they keep the units read on the first showing.
        /// </summary>
        private void SetupPickers()
        {
            if ( !pickersInitialized )
            {
                SetupGenderData();
                PopulateHeightOptions();
                PopulateWeightOptions();

                pickersInitialized = true;
            }
        }

        /// <summary>
        /// isMetric must be read before SetupPickers, because the picker bounds and units depend on
        /// it, and initData is set before the load so the values it fills are not taken as edits.
        /// IsLoaded going false then true drives IsLoading and IsProfileInfoVisible.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();

            IsLoaded.Value = false;
            isMetric = await preferences.IsMetric();
            SetupPickers();
            initData = true;

            // Launch background task to get user data
            await Task.Run( new Func< Task >( UpdateViewModelWithUser ) );
            IsLoaded.Value = true;

            // Fetch Subscription Type String
            MembershipPhoneText.Value = SettingsExtensions.SubscriptionTypeToStringMap(fenrevioApi);
        }

        /// <summary>
        /// Any failure is logged and leaves the bound values as they were; the finally block clears
        /// initData in every case so that later edits are counted.
        /// </summary>
        private async Task UpdateViewModelWithUser()
        {
            try
            {
                // Populate information about this user
                var temp = await User.GetMe( fenrevioApi );

                CurrentUser.Value = temp;
                // A missing Premium flag counts as false, so after a successful load IsPremiumUser
                // always has a value and ShowMembership becomes true.
                IsPremiumUser.Value = temp.Premium ?? false;

                if ( temp.Expiration.HasValue )
                {
                    expiration = temp.Expiration.Value;
                    Expiration.Value = expiration;
                    // Full month name, two-digit day, four-digit year.
                    ExpirationDateStr.Value = expiration.ToString( "MMMM dd, yyyy" );
                }
                else
                {
                    ExpirationDateStr.Value = AppStrings.settings_myprofile_secondary_expiration;
                }

                FirstName.Value = temp.Firstname;
                LastName.Value = temp.Lastname;
                Username.Value = temp.Username;
                Email.Value = temp.Email;
                Birthdate.Value = temp.Birthday;
                Bio.Value = temp.Bio;
                // These index into the picker lists, so SetupPickers must have run first; a null
                // weight or height leaves the previous selection in place.
                SetWeight( temp.Weight );
                SetHeight( temp.Height );
                SetGender( temp.IsMale );
            }
            catch ( Exception e )
            {
                Log.Error( "Settings", e.Message );
            }
            finally
            {
                initData = false;
            }
        }

        /// <summary>
        /// Male sits at index 0 and female at index 1; SetGender relies on those positions, and
        /// male is the default until the user loads.
        /// </summary>
        private void SetupGenderData()
        {
            GenderData.Add( new FenrevioSpinnerModel( 0, AppStrings.settings_myprofile_gender_picker_male ) );
            GenderData.Add( new FenrevioSpinnerModel( 1, AppStrings.settings_myprofile_gender_picker_female ) );
            SelectedGender.Value = GenderData[ 0 ];
        }

        private void SetGender( bool isMale )
        {
            SelectedGender.Value = isMale ? GenderData[ 0 ] : GenderData[ 1 ];
        }

        /// <summary>
        /// One entry per centimeter or inch, MinimumHeight to MaximumHeight inclusive, each at its
        /// offset from MinimumHeight, as SetHeight picks them.
        /// </summary>
        private void PopulateHeightOptions()
        {
            // Metric gives 90 to 275 cm, 186 entries; imperial gives 36 to 108 inches, 73 entries.
            // Entry 0 is always the minimum.
            var units = isMetric ? HeightSpinnerModel.HeightUnits.Centimeters : HeightSpinnerModel.HeightUnits.Inches;
            for ( int i = MinimumHeight; i <= MaximumHeight; i++ )
            {
                HeightData.Add( new HeightSpinnerModel( i - MinimumHeight, i, units ) );
            }
        }

        /// <summary>
        /// One entry per kilogram or pound, MinimumWeight to MaximumWeight inclusive, as SetWeight
        /// picks them.
        /// </summary>
        private void PopulateWeightOptions()
        {
            // Metric gives 9 to 240 kg, 232 entries; imperial gives 20 to 530 lb, 511 entries.
            var units = isMetric ? WeightSpinnerModel.WeightUnits.Kilograms : WeightSpinnerModel.WeightUnits.Pounds;
            for ( int i = MinimumWeight; i <= MaximumWeight; i++ )
            {
                WeightData.Add( new WeightSpinnerModel( i - MinimumWeight, i, units ) );
            }
        }

        /// <summary>
        /// Converts the stored meters into the picker unit, rounds to a whole unit and selects the
        /// matching entry, clamped to the ends of the list.
        /// </summary>
        private void SetHeight( double? meters )
        {
            if ( !meters.HasValue )
            {
                return;
            }

            double temp;
            if ( isMetric )
            {
                // 1 Meter = 100 cm
                temp = Math.Round( meters.Value * 100 );
            }
            else
            {
                temp = Math.Round( UnitUtil.EnsureInches( DistanceUnit.Meters, meters.Value ) );
            }

            // For example 1.80 m metric: 180 cm, minus 90 gives index 90, the 180 cm entry.
            // Imperial: about 70.9 in rounds to 71, minus 36 gives index 35.
            var value = temp - MinimumHeight;
            var range = MaximumHeight - MinimumHeight;
            var index = (int)MathUtils.Clamp( value, 0, range );

            SelectedHeight.Value = HeightData[ index ];
        }

        /// <summary>
        /// Kilograms are used as they are in metric mode and converted and rounded to pounds
        /// otherwise; the result picks an entry at its offset from MinimumWeight.
        /// </summary>
        private void SetWeight( double? kgs )
        {
            if ( !kgs.HasValue )
            {
                return;
            }

            var weight = kgs.Value;

            if ( !isMetric )
            {
                weight = Math.Round( UnitUtil.EnsureLbs( WeightUnit.Kilograms, weight ) );
            }

            // Imperial 80 kg: about 176.4 lb rounds to 176, index 156. Metric 72.6 kg is not
            // rounded: offset 63.6, and the int cast drops the fraction, giving index 63, the 72
            // kg entry.
            var value = weight - MinimumWeight;
            var range = MaximumWeight - MinimumWeight;
            var index = (int)MathUtils.Clamp( value, 0, range );

            SelectedWeight.Value = WeightData[ index ];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Selects which content the shared in-page dialog shows and how DoAcceptButtonCommand
        /// handles its input.
        /// </summary>
        public enum DialogType
        {
            DisplayNameDialog,
            EmailDialog,
            BioDialog
        }

        /// <summary>
        /// Bounds are in centimeters or inches, chosen by isMetric; the list and SetHeight must see
        /// the same isMetric for indices to line up.
        /// </summary>
        private int MinimumHeight
        {
            get
            {
                return isMetric ? 90 : 36;
            }
        }

        private int MaximumHeight
        {
            get
            {
                return isMetric ? 275 : 108;
            }
        }

        /// <summary>
        /// Bounds are in kilograms or pounds, chosen by isMetric.
        /// </summary>
        private int MinimumWeight
        {
            get
            {
                return isMetric ? 9 : 20;
            }
        }

        private int MaximumWeight
        {
            get
            {
                return isMetric ? 240 : 530;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new MvxCommand; the commands hold no state of
        /// their own.
        /// </summary>
        public ICommand OpenLoginInfoScreen
        {
            get
            {
                return new MvxCommand( DoOpenLoginInfoScreen );
            }
        }

        public ICommand OpenPrivacyAndSharingScreen
        {
            get
            {
                return new MvxCommand( DoOpenPrivacyAndSharingScreen );
            }
        }

        public ICommand OpenMembershipScreen
        {
            get
            {
                return new MvxCommand( DoOpenMembershipScreen );
            }
        }

        public ICommand OpenDialog
        {
            get
            {
                // The bound command parameter names the dialog to open.
                return new MvxCommand< DialogType >( DoOpenDialog );
            }
        }

        public ICommand EditDate
        {
            get
            {
                return new MvxCommand( DoOpenDatePickerDialog );
            }
        }

        public ICommand EditName
        {
            get
            {
                return new MvxCommand( OpenEditNameDialog );
            }
        }

        public ICommand DeclineButtonCommand
        {
            get
            {
                return new MvxCommand( ResetDialog );
            }
        }

        public ICommand AcceptButtonCommand
        {
            get
            {
                return new MvxCommand( DoAcceptButtonCommand );
            }
        }

        public ICommand ShowGoToWeb
        {
            get
            {
                return new MvxCommand( ShowGoToWebsite );
            }
        }

        public string AcceptButtonText
        {
            get
            {
                return AppStrings.settings_dialog_Save;
            }
        }

        public string DeclineButtonText
        {
            get
            {
                return AppStrings.settings_dialog_cancel;
            }
        }

        [DependsOn( "IsLoaded" )]
        public bool IsLoading
        {
            get
            {
                return !IsLoaded.Value;
            }
        }

        /// <summary>
        /// Only IsNameVisible decides the value; the other names only make bindings read it again
        /// when they change.
        /// </summary>
        [DependsOn( "IsBioVisible", "IsDialogVisible", "IsNameVisible" )]
        public bool BottomSeperator
        {
            get
            {
                return IsNameVisible.Value;
            }
        }

        /// <summary>
        /// For the bio dialog it counts characters, for example 45 typed characters give "45/200"
        /// and no text gives "0/200"; other dialogs show the last-name hint.
        /// </summary>
        [DependsOn( "InputText1", "dialogType" )]
        public string BelowText
        {
            get
            {
                if ( dialogType == DialogType.BioDialog )
                {
                    return string.Concat( InputText1.Value?.Length ?? 0, "/200" );
                }
                else
                {
                    return AppStrings.last_name_hint;
                }
            }
        }

        /// <summary>
        /// The profile's personalization page (the onboarding one, where the profile is edited).
        /// </summary>
        public ICommand GoToPersonalizationCommand => new MvxCommand( () => ShowViewModel< Onboarding.OnboardingPersonalizationViewModel >() );

        /// <summary>
        /// True once loading has ended, even if the load failed.
        /// </summary>
        [DependsOn( "IsLoaded" )]
        public bool IsProfileInfoVisible => IsLoaded.Value;

        /// <summary>
        /// The membership row, once the user's membership is known.
        /// </summary>
        [DependsOn( "IsPremiumUser" )]
        public bool ShowMembership => IsPremiumUser.Value.HasValue;

        /// <summary>
        /// Deleting the account starts with the dialog about the user's membership, then asks for the password.
        /// </summary>
        public ICommand DeleteAccount => new MvxCommand( () => ShowDialogViewModel< Dialogs.AdditionalAccountDeletionDialogViewModel >() );

        public string EditText => AppStrings.settings_myprofile_edit;

        /// <summary>
        /// A birth date in the past, of a user at least 13 years old (the age the sign-up asks for).
        /// </summary>
        public bool IsValidBirthdate( DateTime birthdate ) => birthdate <= DateTime.Today.AddYears( -13 );

        /// <summary>
        /// A null part becomes empty in the concatenation, for example "Ann" and null give "Ann ".
        /// </summary>
        [DependsOn( "FirstName", "LastName" )]
        public string FirstAndLastName
        {
            get
            {
                return FirstName.Value + " " + LastName.Value;
            }
        }

        /// <summary>
        /// Re-read only when IsDialogVisible changes; SetupDialog sets dialogType before showing
        /// the dialog, so the new type is seen.
        /// </summary>
        [DependsOn( "IsDialogVisible" )]
        public bool IsNameDialogVisible
        {
            get
            {
                return IsDialogVisible.Value && dialogType == DialogType.DisplayNameDialog;
            }
        }

        [DependsOn( "IsDialogVisible" )]
        public bool IsEmailDialogVisible
        {
            get
            {
                return IsDialogVisible.Value && dialogType == DialogType.EmailDialog;
            }
        }

        [DependsOn( "IsDialogVisible" )]
        public bool IsBioDialogVisible
        {
            get
            {
                return IsDialogVisible.Value && dialogType == DialogType.BioDialog;
            }
        }

        /// <summary>
        /// -1 when nothing is selected or the selection is not in HeightData.
        /// </summary>
        public int SelectedHeightIndex
        {
            get
            {
                return HeightData.IndexOf( SelectedHeight.Value );
            }
        }

        public int SelectedWeightIndex
        {
            get
            {
                return WeightData.IndexOf( SelectedWeight.Value );
            }
        }

        #endregion
        #region Fields

        private readonly IFenrevioApiService fenrevioApi;
        private readonly IPreferenceResolver preferences;

        private DialogType dialogType;
        /// <summary>
        /// Starts true so that nothing counts as a change before the first load completes.
        /// </summary>
        private bool initData = true;
        /// <summary>
        /// Set by UserInfoChangedTrigger and cleared by SaveUser just before it sends.
        /// </summary>
        private bool dataChanged;
        private bool isMetric;
        private bool pickersInitialized;
        private DateTime expiration;

        /// <summary>
        /// Holds the user returned by GetMe; SaveUser writes the edited values into this object and
        /// sends it back.
        /// </summary>
        public INC< User > CurrentUser = new NC< User >();
        public readonly INC< string > FirstName = new NC< string >();
        public readonly INC< string > LastName = new NC< string >();
        public readonly INC< string > Username = new NC< string >();
        public readonly INC< string > MsgToUser = new NC< string >();
        public readonly INC< string > Email = new NC< string >();
        public readonly INC< DateTime? > Birthdate = new NC< DateTime? >();
        public readonly INC< DateTime? > Expiration = new NC< DateTime? >();
        public readonly INC< string > ExpirationDateStr = new NC< string >();
        public readonly INC< string > Bio = new NC< string >();
        public readonly INC< bool? > IsPremiumUser = new NC< bool? >();
        public readonly INC< bool > FailedSettingsUpdate = new NC< bool >();
        public readonly INC< bool > IsLoaded = new NC< bool >();
        public readonly INC< string > MainText = new NC< string >();
        public readonly INC< string > SubText = new NC< string >();
        /// <summary>
        /// Shared by all three dialog kinds: InputText1 holds the first name, email or bio,
        /// InputText2 only the last name.
        /// </summary>
        public readonly INC< string > InputText1 = new NC< string >();
        public readonly INC< string > InputText2 = new NC< string >();
        public readonly INC< string > ErrorText = new NC< string >();
        public readonly INC< string > MembershipPhoneText = new NC< string >();
        public readonly INC< bool > ShowError = new NC< bool >();
        public readonly INC< bool > IsBioVisible = new NC< bool >();
        public readonly INC< bool > IsNameVisible = new NC< bool >();
        public readonly INC< bool > IsDialogVisible = new NC< bool >();
        public readonly ObservableCollection< FenrevioSpinnerModel > GenderData = new ObservableCollection< FenrevioSpinnerModel >();
        public readonly ObservableCollection< HeightSpinnerModel > HeightData = new ObservableCollection< HeightSpinnerModel >();
        public readonly ObservableCollection< WeightSpinnerModel > WeightData = new ObservableCollection< WeightSpinnerModel >();

        // INC is needed here because of the support for UI binding
        public INC< FenrevioSpinnerModel > SelectedGender = new NC< FenrevioSpinnerModel >();
        public INC< HeightSpinnerModel > SelectedHeight = new NC< HeightSpinnerModel >();
        public INC< WeightSpinnerModel > SelectedWeight = new NC< WeightSpinnerModel >();

        #endregion
        #region Callbacks

        /// <summary>
        /// Runs when any listed value changes; changes during initData are ignored so the values
        /// set by the load do not trigger a save.
        /// </summary>
        [DependsOn( "Email", "Birthdate", "Bio", "IsPremiumUser", "SelectedWeight", "SelectedHeight", "SelectedGender", "FirstName", "LastName" )]
        private void UserInfoChangedTrigger()
        {
            if ( initData ) return;
            dataChanged = true;
        }

        /// <summary>
        /// SaveUser is not awaited, so base.OnViewHidden runs once SaveUser reaches its first await
        /// and the save goes on in the background.
        /// </summary>
        protected override void OnViewHidden()
        {
            SaveUser();
            base.OnViewHidden();
        }

        private async Task SaveUser()
        {
            // Nothing is sent while loading is still in progress or when no edit was made.
            if ( initData || !dataChanged ) return;

            try
            {
                // Cleared before sending, so edits made during the request mark it again; after a
                // failure it stays cleared and FailedSettingsUpdate reports the failure.
                dataChanged = false;

                CurrentUser.Value.Firstname = FirstName.Value;
                CurrentUser.Value.Lastname = LastName.Value;
                CurrentUser.Value.Email = Email.Value;
                // Gender is recovered by comparing the selected caption with the male string.
                CurrentUser.Value.IsMale = SelectedGender.Value.Caption.Equals( AppStrings.settings_myprofile_gender_picker_male );
                CurrentUser.Value.Birthday = Birthdate.Value;
                // Whole kilograms are sent as they are in metric mode; in imperial, for example
                // 176 lb is converted to about 79.8 kg.
                CurrentUser.Value.Weight = isMetric ? SelectedWeight.Value.Weight : UnitUtil.EnsureKgs( WeightUnit.Pounds, SelectedWeight.Value.Weight );
                // For example 180 cm becomes 1.8 m; in imperial the inch value is converted to
                // meters.
                CurrentUser.Value.Height = isMetric ? ( SelectedHeight.Value.Height / 100.0 ) : UnitUtil.EnsureMeters( DistanceUnit.Inches, SelectedHeight.Value.Height );
                CurrentUser.Value.Bio = Bio.Value;
                await CurrentUser.Value.Update( fenrevioApi );
                // Runs only after the update call has completed without throwing.
                await fenrevioApi.InvalidateUserMemoryCache();
                FailedSettingsUpdate.Value = false;
            }
            catch ( Exception e )
            {
                Log.Error( "Settings", e.Message );
                FailedSettingsUpdate.Value = true;
            }
        }

        private void ShowGoToWebsite()
        {
            MsgToUser.Value = AppStrings.update_on_fenrevio_dot_com;
        }

        /// <summary>
        /// Inputs are trimmed first, so names are checked and stored without surrounding spaces.
        /// </summary>
        private void DoAcceptButtonCommand()
        {
            InputText1.Value = InputText1.Value?.Trim();
            InputText2.Value = InputText2.Value?.Trim();
            switch ( dialogType )
            {
                case DialogType.DisplayNameDialog:
                    if ( HumanNameConverter.IsValidFirstLast( InputText1.Value, InputText2.Value ) )
                    {
                        FirstName.Value = InputText1.Value.Trim();
                        LastName.Value = InputText2.Value.Trim();
                        ResetDialog();
                    }
                    else
                    {
                        ErrorText.Value = AppStrings.invalid_full_name;
                        ShowError.Value = true;
                        // On invalid input the dialog stays open with the error shown, keeping the
                        // typed text for correction.
                        IsDialogVisible.Value = true;
                    }
                    break;
                case DialogType.EmailDialog:
                    if ( InputText1.Value.IsValidEmail() )
                    {
                        Email.Value = InputText1.Value;
                        ResetDialog();
                    }
                    else
                    {
                        ErrorText.Value = AppStrings.invalid_email_address;
                        ShowError.Value = true;
                        IsDialogVisible.Value = true;
                    }
                    break;
                case DialogType.BioDialog:
                    // The bio is accepted without a check; the 200 appears only in the counter
                    // text.
                    Bio.Value = InputText1.Value;
                    ResetDialog();
                    break;
                default:
                    // Reached only for a DialogType value outside the three named ones.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The picker opens on today's date unless a birth date is already known, in which case it
        /// opens on that date.
        /// </summary>
        private void DoOpenDatePickerDialog()
        {
            var navObj = new DatePickerDialogViewModel.NavObj
            {
                Year = DateTime.Today.Year,
                Month = DateTime.Today.Month,
                Day = DateTime.Today.Day
            };
            if ( Birthdate.Value.HasValue )
            {
                navObj.Year = Birthdate.Value.Value.Year;
                navObj.Month = Birthdate.Value.Value.Month;
                navObj.Day = Birthdate.Value.Value.Day;
            }
            // Shown as a dialog view over this view model, with navObj passed as its start values.
            ShowViewModel< MyProfileViewModel >( navObj, ShireViewParams.DialogView< DatePickerDialogViewModel >( false ) );
        }

        private void OpenEditNameDialog()
        {
            // The name dialog starts with the current first and last name.
            var navObj = new FullNameDialogViewModel.NavObj { First = FirstName.Value, Last = LastName.Value };
            ShowViewModel< MyProfileViewModel >( navObj, ShireViewParams.DialogView< FullNameDialogViewModel >( false ) );
        }

        /// <summary>
        /// Reset first so that inputs and row visibility from a previous dialog do not carry over;
        /// dialogType must be set before SetupDialog, which switches on it.
        /// </summary>
        private void DoOpenDialog( DialogType dialog )
        {
            ResetDialog();
            dialogType = dialog;

            SetupDialog();
        }

        /// <summary>
        /// Fills the dialog texts and inputs from the current values; the name and bio cases also
        /// show their extra rows.
        /// </summary>
        private void SetupDialog()
        {
            switch ( dialogType )
            {
                case DialogType.DisplayNameDialog:
                    MainText.Value = AppStrings.settings_myprofile_displayname_dialog_maintext;
                    SubText.Value = AppStrings.first_name_hint;
                    InputText1.Value = FirstName.Value;
                    InputText2.Value = LastName.Value;
                    IsNameVisible.Value = true;
                    break;
                case DialogType.EmailDialog:
                    MainText.Value = AppStrings.settings_myprofile_email_dialog_maintext;
                    SubText.Value = AppStrings.settings_myprofile_email_dialog_subtext;
                    InputText1.Value = Email.Value;
                    break;
                case DialogType.BioDialog:
                    MainText.Value = AppStrings.settings_myprofile_bio_dialog_maintext;
                    SubText.Value = AppStrings.settings_myprofile_bio_dialog_subtext;
                    InputText1.Value = Bio.Value;
                    IsBioVisible.Value = true;
                    break;
            }
            // Set last, so properties that depend on IsDialogVisible see the already filled texts
            // and the new dialogType.
            IsDialogVisible.Value = true;
        }

        /// <summary>
        /// Hides the dialog and clears every shared dialog value; the error text and ShowError are
        /// not changed here.
        /// </summary>
        private void ResetDialog()
        {
            IsDialogVisible.Value = false;
            IsNameVisible.Value = false;
            IsBioVisible.Value = false;
            InputText1.Value = null;
            InputText2.Value = null;
            MainText.Value = null;
            SubText.Value = null;
        }

        private void DoOpenLoginInfoScreen()
        {
            ShowViewModel< LoginInfoViewModel >();
        }

        private void DoOpenPrivacyAndSharingScreen()
        {
            ShowViewModel< PrivacyAndSharingViewModel >();
        }

        private void DoOpenMembershipScreen()
        {
            ShowViewModel< MyMembershipViewModel >();
        }

        #endregion
    }
}
