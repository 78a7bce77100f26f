/*
 * Collects an optional gender, height and weight during membership setup and writes them to the
 * signed-in user's profile. The constructor fills the spinner lists in inches and pounds and
 * preselects the first entry of each. Commands record the gender choice or skip to the dashboard.
 * ProcessViewModelData fetches the current user, converts the picks to kilograms and meters,
 * saves, and then moves on; any failure is logged and returned as an unsuccessful result without
 * navigating.
 */
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using UnitConversion;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System;

namespace Wolf.Core.ViewModels.MembershipPlan
{
	public class PaymentProfileInfoViewModel : BaseViewModel
	{
		const string Tag = "PaymentProfileInfo";

		
		#region Input Commands

		public string Title => AppStrings.payment_profile_title;
	
		IFenrevioApiService apiService;

		public MvxCommand<bool> SelectGender => new MvxCommand<bool>(DoGenderSelection);

		public ICommand Skip => new MvxCommand(DoSkip);

		#endregion


		#region Public Display Properties

		public string ProfileGenderText => AppStrings.payment_profile_gender;

		public ObservableCollection<HeightSpinnerModel> HeightData = new ObservableCollection<HeightSpinnerModel>();

		public ObservableCollection<WeightSpinnerModel> WeightData = new ObservableCollection<WeightSpinnerModel>();

		public INC<HeightSpinnerModel> SelectedHeight = new NC<HeightSpinnerModel>();

		public INC<WeightSpinnerModel> SelectedWeight = new NC<WeightSpinnerModel>();

		public INC<bool> NextEnabled = new NC<bool>();

		/// <summary>
		/// Null means no choice was made, and in that case the user's stored gender is left as it
		/// is.
		/// </summary>
		public INC<bool?> MaleGenderSelected = new NC<bool?>(null);

		#endregion


		public PaymentProfileInfoViewModel(ILocalSettings localSettings, IFenrevioApiService apiService) : base(localSettings)
		{
			// Height's end is exclusive, giving 36 to 107 inches (72 entries); weight's is
			// inclusive, giving 20 to 300 pounds (281 entries). Each entry's index is its offset
			// from the start, so 70 inches sits at index 34.
			PopulateHeightOptions(36, 108);
			PopulateWeightOptions(20, 300);
			// Defaults of 36 inches and 20 pounds are what gets saved if the user never moves the
			// spinners.
			SelectedHeight.Value = HeightData[0];
			SelectedWeight.Value = WeightData[0];
			this.apiService = apiService;
		}

		private void PopulateHeightOptions(int startInches, int endInches)
		{
			for (int i = startInches; i < endInches; i++)
			{
				HeightData.Add(new HeightSpinnerModel(i - startInches, i,
					HeightSpinnerModel.HeightUnits.BothFromInches));
			}
		}

		private void PopulateWeightOptions(int lbStart, int lbEnd)
		{
			for (int i = lbStart; i <= lbEnd; i++)
			{
				WeightData.Add(new WeightSpinnerModel(i - lbStart, i,
					WeightSpinnerModel.WeightUnits.BothFromPounds));
			}
		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();
			NextEnabled.Value = true;
		}

		private void DoGenderSelection(bool isMale)
		{
			MaleGenderSelected.Value = isMale;
		}

		private void DoSkip()
		{
			NavigateToDashboardViewModel();
		}

		/// <summary>
		/// Height and weight are always overwritten with the spinner values, even if the user only
		/// changed the gender.
		/// </summary>
		public async Task<PaymentCardInfoViewModel.ProcessDataResult> ProcessViewModelData ()
		{
			try
			{
				User user = await User.GetMe(apiService);

				// Spinner values are pounds and inches, so 150 lb is saved as about 68 kg and 70
				// in as about 1.78 m.
				user.Weight = UnitUtil.EnsureKgs(WeightUnit.Pounds, SelectedWeight.Value.Weight);
				user.Height = UnitUtil.EnsureMeters(DistanceUnit.Inches, SelectedHeight.Value.Height);
				if (MaleGenderSelected.Value != null)
				{
					user.Gender = MaleGenderSelected.Value.Value ? "male" : "female";
				}

				await user.Update(apiService);
			}
			catch(Exception e)
			{
				Log.Error(Tag, "Error updating the user gender, height, weight", e.GetBaseException());
				return new PaymentCardInfoViewModel.ProcessDataResult{Success = false};
			}

			// Reached only after the update succeeds, so a failed save leaves the user on this
			// screen.
			ShowBLEOnboardingOrSkip();

			return new PaymentCardInfoViewModel.ProcessDataResult{Success = true};
		}
	}
}
